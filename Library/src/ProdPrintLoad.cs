/*
 * Prints either through a module loaded from disk or through the product service, which returns a
 * file that TheCanvas reads through FileIn.
 */
using System;
using System.IO;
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
			// The argument order must match DoPrint's parameters.
			ProdLoad.Invoke ( "ProdPrintLoad.Invoke" , a_dir , a_name , "Library.ProdPrint" , "DoPrint" , new object [] { Profile , DataPerson , DataIn , DataOut , DataOption , TheCanvas } ) ;
		}
		
		/*
		++
			Function: Service
		--
		*/
		static public void Service ( Form Parent , ProxySetup proxy_setup , string the_gate , string the_key , string the_product , string the_format , Packet DataPerson , Packet DataIn , Packet DataOut , Packet DataOption , Canvas TheCanvas )
		{
			try {
			    // The request carries the personal, input, output and option values as markup,
			    // each inside its own element.
			    XmlDocument markup = ProdService.Call ( Parent , proxy_setup , the_gate , the_key , "Product" , "ObjectPrint" ,
			        "\t\t<Product Data=\"" + the_product + "\" />\r\n\t\t<Format Data=\"" + the_format + "\" />\r\n\t\t<Personal>\r\n" +
			        DataPerson.MarkupOut(false) + "\t\t</Personal>\r\n\t\t<In>\r\n" + DataIn.MarkupOut(false) + "\t\t</In>\r\n\t\t<Out>\r\n" + 
			        DataOut.MarkupOut(false) + "\t\t</Out>\r\n\t\t<Option>\r\n" + DataOption.MarkupOut(false) + "\t\t</Option>\r\n" ) ;
				byte[] buffer = ProdService.File ( markup ) ;
				// GetTempFileName creates an empty file, which the returned bytes then overwrite.
				string path = Path.GetTempFileName() ;
				try {
					File.WriteAllBytes ( path , buffer ) ;
					TheCanvas.FileIn ( path ) ;
				} finally {
					// Runs even if FileIn throws, so the temporary file does not remain.
					File.Delete ( path ) ;
				}
			} catch ( Exception exc ) {
                // Only the message survives; the exception's type and stack are lost.
                throw new Exception ( "ProdPrintLoad.Service - " + exc.Message ) ;
			}
		}
	}
}
