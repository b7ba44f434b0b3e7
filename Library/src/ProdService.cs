using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// One request to the product service, as each Service call sends it: the request document
	/// with its gate, service, command and parameters, keyed with MD5 over the document and the key.
	/// An Error answer throws its message.
	/// </summary>
	public class ProdService
	{
		static public XmlDocument Call ( Form Parent , ProxySetup proxy_setup , string the_gate , string the_key , string service , string command , string parameter )
		{
			string data = "<Data>\r\n\t<Gate Data=\"" + the_gate + "\" />\r\n\t<Service Data=\"" + service + 
			    "\" />\r\n\t<Command Data=\"" + command + "\" />\r\n\t<Parameter>\r\n" + parameter + "\t</Parameter>\r\n</Data>\r\n" ;
			data = data.Replace ( "\r\n" , string.Empty ) ;
			data = data.Replace ( "\t" , string.Empty ) ;
			string key = Convert.ToBase64String ( new MD5CryptoServiceProvider().ComputeHash ( new UTF8Encoding().GetBytes ( data + the_key ) ) ) ;
			XmlDocument markup = new XmlDocument () ;
			Manager giud_manager = proxy_setup.GetManager() ;
			ProxyPopup wait_popup = null ;
			if ( Parent != null ) {
			    wait_popup = new ProxyPopup () ;
			    wait_popup.DisplayOn ( true , Parent , Parent.PointToScreen ( new Point(Parent.ClientSize.Width/2,Parent.ClientSize.Height/2) ) ) ;
			}
			try {
			    markup.LoadXml ( giud_manager.Service ( data , key ) ) ;
			} finally {
			    if ( wait_popup != null ) wait_popup.DisplayOff ( true ) ;
			}
			if ( markup["Data"]["Error"] != null ) {
			    throw new Exception ( markup["Data"]["Error"].GetAttribute ( "Data" ) ) ;
			}
			return markup ;
		}

		/// <summary>
		/// The bytes of a File answer.
		/// </summary>
		static public byte[] File ( XmlDocument markup )
		{
			string value = string.Empty ;
			XmlNodeList _L_ = markup["Data"]["File"].ChildNodes ;
			int count = _L_.Count ;
			for ( int i = 0 ; i < count ; i++ ) {
			    if ( _L_[i].NodeType == XmlNodeType.Text ) {
			        value = _L_[i].Value ;
			        break ;
			    }
			}
			return Convert.FromBase64String ( value ) ;
		}
	}
}
