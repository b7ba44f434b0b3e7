using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace Library
{
	public class ProdPrintLoad
	{
		/*
		++
			Function: Invoke
		--
		*/
		static public void Invoke ( string a_dir , string a_name , ProdProfile Profile , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Canvas TheCanvas )
		{
			string Error = string.Empty , dll_path = a_dir + a_name + ".DLL" , classname = a_name + "." + a_name ;
			Type PrintClass ;
			FieldInfo finfVersion , finfComment , finfRPath ;
			MethodInfo minfDoPrint ;
			
            try { 
				PrintClass = Assembly.LoadFrom ( dll_path ).GetType ( classname ) ;
				if ( PrintClass == null ) { 
				    Error = "Cannot find class \"" + a_name + "\" in file \"" + dll_path + "\"" ;
				} else {
				    if ( PrintClass.BaseType.FullName == "Library.ProdPrint" ) {
                        finfVersion = PrintClass.GetField ( "VNum" ) ;
                        finfComment = PrintClass.GetField ( "Comment" ) ;
                        finfRPath = PrintClass.GetField ( "RPath" ) ;
                        minfDoPrint = PrintClass.GetMethod ( "DoPrint" ) ;
                        try {
                            object o = Activator.CreateInstance ( PrintClass ) ;
                            finfRPath.SetValue ( o , a_dir ) ;
                            try {
                                minfDoPrint.Invoke ( o, new object [] { Profile , DataPerson , DataIn , DataOut , DataOption , TheCanvas } ) ;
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
				        Error = "Class \"" + a_name + "\" was not derived from Library.ProdPrint" ;
				    }
				}
			} catch ( Exception exc ) {
				Error = "Cannot load file \"" + dll_path + "\" {" + exc.Message + "}" ;
			}
			if ( Error.Length > 0 ) {
                throw new Exception ( "ProdPrintLoad.Invoke - " + Error ) ;
			}
		}

		/*
		++
			Function: Service
		--
		*/
		static public void Service ( Form Parent , ProxySetup proxy_setup , string the_gate , string the_key , string the_product , string the_format , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Canvas TheCanvas )
		{
			try {
			    XmlDocument markup = ProdService.Call ( Parent , proxy_setup , the_gate , the_key , "Product" , "ObjectPrint" ,
			        "\t\t<Product Data=\"" + the_product + "\" />\r\n\t\t<Format Data=\"" + the_format + "\" />\r\n\t\t<Personal>\r\n" +
			        DataPerson.MarkupOut(false) + "\t\t</Personal>\r\n\t\t<In>\r\n" + DataIn.MarkupOut(false) + "\t\t</In>\r\n\t\t<Out>\r\n" + 
			        DataOut.MarkupOut(false) + "\t\t</Out>\r\n\t\t<Option>\r\n" + DataOption.MarkupOut(false) + "\t\t</Option>\r\n" ) ;
				byte[] buffer = ProdService.File ( markup ) ;
				string path = Path.GetTempFileName() ;
				File.WriteAllBytes ( path , buffer ) ;
				TheCanvas.FileIn ( path ) ;
				File.Delete ( path ) ;
			} catch ( Exception exc ) {
                throw new Exception ( "ProdPrintLoad.Service - " + exc.Message ) ;
			}
		}
	}
}
