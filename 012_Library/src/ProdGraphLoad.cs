using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using Library;

namespace Library
{
	public class ProdGraphLoad
	{
		/*
		++
			Function: Invoke
		--
		*/
		static public void Invoke ( string a_dir , string a_name , ProdProfile Profile , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Graph TheGraph )
		{
			string Error = string.Empty , dll_path = a_dir + a_name + ".DLL" , classname = a_name + "." + a_name ;
			Type GraphClass ;
			FieldInfo finfVersion , finfComment , finfRPath ;
			MethodInfo minfDoGraph ;
			
            try { 
				GraphClass = Assembly.LoadFrom ( dll_path ).GetType ( classname ) ;
				if ( GraphClass == null ) { 
				    Error = "Cannot find class \"" + a_name + "\" in file \"" + dll_path + "\"" ;
				} else {
				    if ( GraphClass.BaseType.FullName == "Library.ProdGraph" ) {
                        finfVersion = GraphClass.GetField ( "VNum" ) ;
                        finfComment = GraphClass.GetField ( "Comment" ) ;
                        finfRPath = GraphClass.GetField ( "RPath" ) ;
                        minfDoGraph = GraphClass.GetMethod ( "DoGraph" ) ;
                        try {
                            object o = Activator.CreateInstance ( GraphClass ) ;
                            finfRPath.SetValue ( o , a_dir ) ;
                            try {
                                minfDoGraph.Invoke ( o, new object [] { Profile , DataPerson , DataIn , DataOut , DataOption , TheGraph } ) ;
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
				        Error = "Class \"" + a_name + "\" was not derived from Library.ProdGraph" ;
				    }
				}
			} catch ( Exception exc ) {
				Error = "Cannot load file \"" + dll_path + "\" {" + exc.Message + "}" ;
			}
			if ( Error.Length > 0 ) {
                throw new Exception ( "ProdGraphLoad.Invoke - " + Error ) ;
			}
		}
		
		/*
		++
			Function: Service
		--
		*/
		static public void Service ( Form Parent , ProxySetup proxy_setup , string the_gate , string the_key , string the_product , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Graph TheGraph )
		{
			try {
			    string service = "Product" , command = "ObjectGraph" ;
			    string data = "<Data>\r\n\t<Gate Data=\"" + the_gate + "\" />\r\n\t<Service Data=\"" + service + 
			        "\" />\r\n\t<Command Data=\"" + command + "\" />\r\n\t<Parameter>\r\n\t\t<Product Data=\"" + the_product + "\" />\r\n\t\t<Personal>\r\n" +
			        DataPerson.MarkupOut(false) + "\t\t</Personal>\r\n\t\t<In>\r\n" + DataIn.MarkupOut(false) + "\t\t</In>\r\n\t\t<Out>\r\n" + 
			        DataOut.MarkupOut(false) + "\t\t</Out>\r\n\t\t<Option>\r\n" + DataOption.MarkupOut(false) + "\t\t</Option>\r\n\t</Parameter>\r\n</Data>\r\n" ;
			    data = data.Replace ( "\r\n" , string.Empty ) ;
			    data = data.Replace ( "\t" , string.Empty ) ;
			    string error = Convert.ToBase64String ( new MD5CryptoServiceProvider().ComputeHash ( new UTF8Encoding().GetBytes ( data + the_key ) ) ) ;
			    XmlDocument markup = new XmlDocument () ;
			    Manager giud_manager = proxy_setup.GetManager() ;
			    if ( Parent != null ) {
                    ProxyPopup wait_popup = new ProxyPopup () ;
                    wait_popup.DisplayOn ( true , Parent , Parent.PointToScreen ( new Point(Parent.ClientSize.Width/2,Parent.ClientSize.Height/2) ) ) ;
                    markup.LoadXml ( giud_manager.Service ( data , error ) ) ;
                    wait_popup.DisplayOff ( true ) ;
			    } else {
				    markup.LoadXml ( giud_manager.Service ( data , error ) ) ;
			    }
				if ( markup["Data"]["Error"] != null ) {
				    throw new Exception ( markup["Data"]["Error"].GetAttribute ( "Data" ) ) ;
				}
				string value = string.Empty ;
				XmlNodeList _L_ = markup["Data"]["File"].ChildNodes ;
				int count = _L_.Count ;
				for ( int i = 0 ; i < count ; i++ ) {
				    if ( _L_[i].NodeType == XmlNodeType.Text ) {
				        value = _L_[i].Value ;
				        break ;
				    }
				}
				byte[] buffer = Convert.FromBase64String ( value ) ;
				string path = Path.GetTempFileName() ;
				FileStream stream = new FileStream ( path , FileMode.Create , FileAccess.Write ) ;
				stream.Write ( buffer , 0 , buffer.Length ) ;
				stream.Close() ;
				TheGraph.Reset () ;
				TheGraph.FileIn ( path ) ;
				File.Delete ( path ) ;
			} catch ( Exception exc ) {
                throw new Exception ( "ProdGraphLoad.Service - " + exc.Message ) ;
			}
		}
	}
}
