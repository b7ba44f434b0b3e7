/*
 * Fills a Graph in one of two ways: by passing the ProdGraph type name and its DoGraph method to
 * ProdLoad.Invoke with a directory and name, or by sending the four packets to a remote service
 * and loading the graph data it returns.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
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
			// The argument order must match the parameters of DoGraph.
			ProdLoad.Invoke ( "ProdGraphLoad.Invoke" , a_dir , a_name , "Library.ProdGraph" , "DoGraph" , new object [] { Profile , DataPerson , DataIn , DataOut , DataOption , TheGraph } ) ;
		}
		
		/*
		++
			Function: Service
		--
		*/
		static public void Service ( Form Parent , ProxySetup proxy_setup , string the_gate , string the_key , string the_product , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Graph TheGraph )
		{
			try {
			    XmlDocument markup = ProdService.Call ( Parent , proxy_setup , the_gate , the_key , "Product" , "ObjectGraph" ,
			        "\t\t<Product Data=\"" + the_product + "\" />\r\n\t\t<Personal>\r\n" +
			        DataPerson.MarkupOut(false) + "\t\t</Personal>\r\n\t\t<In>\r\n" + DataIn.MarkupOut(false) + "\t\t</In>\r\n\t\t<Out>\r\n" + 
			        DataOut.MarkupOut(false) + "\t\t</Out>\r\n\t\t<Option>\r\n" + DataOption.MarkupOut(false) + "\t\t</Option>\r\n" ) ;
				byte[] buffer = ProdService.File ( markup ) ;
				// The returned bytes go through a temporary file because Graph loads from a path,
				// and the finally block deletes that file even if loading fails.
				string path = Path.GetTempFileName() ;
				try {
					File.WriteAllBytes ( path , buffer ) ;
					TheGraph.Reset () ;
					TheGraph.FileIn ( path ) ;
				} finally {
					File.Delete ( path ) ;
				}
			} catch ( Exception exc ) {
                // Any failure is rethrown as a plain Exception whose message starts with the
                // method name.
                throw new Exception ( "ProdGraphLoad.Service - " + exc.Message ) ;
			}
		}
	}
}
