/*
 * Runs a calculation either in a module loaded from disk or through the product service, leaving
 * the results in DataOut.
 */
using System;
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
			// The argument order must match DoCalc's parameters, since reflection passes them by
			// position.
			ProdLoad.Invoke ( "ProdCalcLoad.Invoke" , a_dir , a_name , "Library.ProdCalc" , "DoCalc" , new object [] { Profile , DataPerson , DataIn , DataOut , Action } ) ;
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
				// The response's Data/Out element replaces DataOut; if either element is missing,
				// the indexer yields null and the resulting exception is rewrapped below.
				DataOut.MarkupIn ( markup["Data"]["Out"].OuterXml , "Out" ) ;
			} catch ( Exception exc ) {
                // Only the message is kept.
                throw new Exception ( "ProdCalcLoad.Service - " + exc.Message ) ;
			}
		}
	}
}
