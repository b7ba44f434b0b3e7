/*
 * Base class for forms loaded as plug-ins: ProdFormLoad creates a subclass by reflection, sets
 * RPath, calls DoForm, and reads Comment and VNum to build error messages.
 */
using System.Collections;
using System.Windows.Forms;

namespace Library
{
    public class ProdForm : Form
    {
        public string VNum;
        public string Comment;
        public string RPath;
        public ProdForm()
        {
            VNum = string.Empty;
            Comment = string.Empty;
            RPath = string.Empty;
        }
        /// <summary>
        /// This base version shows nothing and returns Abort, so a subclass that does not redefine
        /// DoForm yields Abort from ProdFormLoad.Invoke.
        /// </summary>
        public virtual DialogResult DoForm(ProdFormMode the_mode, Packet data_product, Packet data_describe, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas my_canvas, ArrayList my_graphs, ProxyMode proxy_mode, ProxySetup proxy_setup, StateList the_states)
        {
            return DialogResult.Abort;
        }
    }
}
