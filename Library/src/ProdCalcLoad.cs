using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace Library
{
	public class ProdCalcLoad
	{
		/*
		++
			Function: Invoke
		--
		*/
		static public void Invoke ( string a_dir , string a_name , ProdProfile Profile , Packet DataPerson , Packet DataIn , Packet DataOut , string Action )
		{
			string Error = string.Empty , dll_path = a_dir + a_name + ".DLL" , classname = a_name + "." + a_name ;
			Type CalcClass ;
			FieldInfo finfVersion , finfComment , finfRPath ;
			MethodInfo minfDoCalc ;
			
            try { 
				CalcClass = Assembly.LoadFrom ( dll_path ).GetType ( classname ) ;
				if ( CalcClass == null ) { 
				    Error = "Cannot find class \"" + a_name + "\" in file \"" + dll_path + "\"" ;
				} else {
				    if ( CalcClass.BaseType.FullName == "Library.ProdCalc" ) {
                        finfVersion = CalcClass.GetField ( "VNum" ) ;
                        finfComment = CalcClass.GetField ( "Comment" ) ;
                        finfRPath = CalcClass.GetField ( "RPath" ) ;
                        minfDoCalc = CalcClass.GetMethod ( "DoCalc" ) ;
                        try {
                            object o = Activator.CreateInstance ( CalcClass ) ;
                            finfRPath.SetValue ( o , a_dir ) ;
                            try {
                                minfDoCalc.Invoke ( o, new object [] { Profile , DataPerson , DataIn , DataOut , Action } ) ;
                            } catch ( Exception exc3 ) {
                                Error = "Error in class \"" + a_name + "\" (" + 
                                    finfComment.GetValue ( o ).ToString() + " Version " + 
                                    finfVersion.GetValue ( o ).ToString() + ") {" + 
                                    exc3.GetBaseException().Message + "}" ;
                            }
                        } catch ( Exception exc ) {
                            Error = "Cannot make class \"" + a_name + "\" {" + exc.GetBaseException().Message + "}" ;
                        }
				    } else {
				        Error = "Class \"" + a_name + "\" was not derived from Library.ProdCalc" ;
				    }
				}
			} catch ( Exception exc ) {
				Error = "Cannot load file \"" + dll_path + "\" {" + exc.Message + "}" ;
			}
			if ( Error.Length > 0 ) {
                throw new Exception ( "ProdCalcLoad.Invoke - " + Error ) ;
			}
		}

		/*
		++
			Function: Service
		--
		*/
		static public void Service ( Form Parent , ProxySetup proxy_setup , string the_gate , string the_key , string the_product , Packet DataPerson , Packet DataIn , Packet DataOut , string Action )
		{
			try {
			    XmlDocument markup = ProdService.Call ( Parent , proxy_setup , the_gate , the_key , "Product" , "ObjectCalc" ,
			        "\t\t<Product Data=\"" + the_product + "\" />\r\n\t\t<Action Data=\"" + Action + "\" />\r\n\t\t<Personal>\r\n" +
			        DataPerson.MarkupOut(false) + "\t\t</Personal>\r\n\t\t<In>\r\n" + DataIn.MarkupOut(false) + "\t\t</In>\r\n" ) ;
				DataOut.Reset () ;
				DataOut.MarkupIn ( markup["Data"]["Out"].OuterXml , "Out" ) ;
			} catch ( Exception exc ) {
                throw new Exception ( "ProdCalcLoad.Service - " + exc.Message ) ;
			}
		}
	}
}
