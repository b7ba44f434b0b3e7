/*
 * Saves lists of Packet objects as XML files at f_dir + f_prefix + name + ".XML", loads them back,
 * and offers a modal dialog for picking or deleting such files. FileStore.Select shows
 * FormFileStore. The dialog's Load event lists the matching files by display name, which is the
 * name with prefix and extension removed and underscores turned into spaces. That display name is
 * what Load, Save and Delete take; each turns spaces back into underscores to rebuild the same
 * path. Save writes a Data root with one child element per Packet, and Load turns each child
 * element back into a Packet. Each public FileStore method rewraps any failure in an Exception
 * whose message starts with the method's name.
 */
using System;
using System.Xml;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using Library;

namespace Library {

    //---------------------------------------------------------------------------
    // FormFileStore is used to select the file to retrieve from the user's store.
    //---------------------------------------------------------------------------
    public class FormFileStore : Form {
        /// <summary>
        /// Holds SelectItem objects, so the list shows each item's ToString, the display name.
        /// </summary>
        private ListBox ListSelect;
        private Button PushCancel;
        private Button PushOK;
        private Button PushDelete;

        private String FileDir;
        private String FilePrefix;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Pairs the full path, which Delete uses, with the display name, which the FileName
        /// property returns.
        /// </summary>
        protected class SelectItem {
            public String FilePath = null;
            public String FileName = null;
            public SelectItem(String f_path, String f_name) {
                this.FilePath = f_path;
                this.FileName = f_name;
            }
            public override String ToString() {
                return this.FileName;
            }
        }

        /// <summary>
        /// The list is not filled here but in the form's Load event, so both fields are set before
        /// LoadSelect reads them.
        /// </summary>
        public FormFileStore(String f_dir, String f_prefix) {
            this.InitializeComponent();
            this.FileDir = f_dir;
            this.FilePrefix = f_prefix;
        }
        public String FileName {
            get {
                String str = String.Empty;
                // When the folder is empty the list is disabled and has no SelectedItem, so this
                // check avoids casting null.
                if (this.ListSelect.Enabled) {
                    str = ((SelectItem)this.ListSelect.SelectedItem).FileName;
                }
                return str;
            }
        }
        private void LoadSelect() {

            this.ListSelect.Items.Clear();
            String[] files = Directory.GetFiles(this.FileDir, this.FilePrefix + "*.XML");
            int n = files.Length;

            // With no files, only Cancel stays enabled, so the dialog can only close as Cancel.
            if (n == 0) {
                this.ListSelect.Enabled = false;
                this.PushDelete.Enabled = false;
                this.PushOK.Enabled = false;
                this.PushCancel.Enabled = true;
                MessageBox.Show("The storage folder is empty.", "Select", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            this.ListSelect.Enabled = true;
            this.PushDelete.Enabled = true;
            this.PushOK.Enabled = true;
            this.PushCancel.Enabled = true;
            for (int i = 0; i < n; i++) {

                // Worked example with prefix "cfg" and file "C:\Store\cfgMy_Setup.XML": the steps
                // below give "C:\Store\cfgMy_Setup", then "cfgMy_Setup", then "My_Setup", and the
                // list shows "My Setup".
                String FilePath = files[i];
                String FileName = FilePath;
                FileName = FileName.Substring(0, FileName.LastIndexOf('.'));
                // LastIndexOfAny returns -1 when there is no separator, so +1 keeps the whole
                // string.
                FileName = FileName.Substring(FileName.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
                if (this.FilePrefix.Length > 0) {
                    FileName = FileName.Substring(this.FilePrefix.Length);
                }
                ListSelect.Items.Add(new SelectItem(FilePath, FileName.Replace('_',' ')));
            }
            // Selecting the first item ensures FileName and Delete have a SelectedItem whenever
            // the list is enabled.
            ListSelect.SelectedIndex = 0;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //-----------------
        // windows controls
        //-----------------
        private void InitializeComponent() {
            this.ListSelect = new ListBox();
            this.PushCancel = new Button();
            this.PushOK = new Button();
            this.PushDelete = new Button();
            this.SuspendLayout();
            // 
            // ListSelect
            // 
            this.ListSelect.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.ListSelect.Location = new Point(4, 8);
            this.ListSelect.Name = "ListSelect";
            this.ListSelect.Size = new System.Drawing.Size(184, 82);
            this.ListSelect.TabIndex = 0;
            // 
            // PushCancel
            // 
            this.PushCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.PushCancel.DialogResult = DialogResult.Cancel;
            this.PushCancel.Location = new Point(96, 100);
            this.PushCancel.Name = "PushCancel";
            this.PushCancel.Size = new System.Drawing.Size(64, 24);
            this.PushCancel.TabIndex = 3;
            this.PushCancel.Text = "Cancel";
            // 
            // PushOK
            // 
            this.PushOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.PushOK.DialogResult = DialogResult.OK;
            this.PushOK.Location = new Point(28, 100);
            this.PushOK.Name = "PushOK";
            this.PushOK.Size = new System.Drawing.Size(64, 24);
            this.PushOK.TabIndex = 2;
            this.PushOK.Text = "OK";
            // 
            // PushDelete
            // 
            this.PushDelete.Location = new Point(192, 12);
            this.PushDelete.Name = "PushDelete";
            this.PushDelete.Size = new System.Drawing.Size(48, 28);
            this.PushDelete.TabIndex = 1;
            this.PushDelete.Text = "Delete";
            this.PushDelete.Click += new System.EventHandler(this.PushDelete_Click);
            // 
            // FormFileStore
            // 
            this.AcceptButton = this.PushOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.PushCancel;
            this.ClientSize = new System.Drawing.Size(244, 130);
            this.ControlBox = false;
            this.Controls.AddRange(new Control[] { this.PushDelete, this.PushCancel, this.PushOK, this.ListSelect, });
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(252, 164);
            this.Name = "FormFileStore";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select";
            this.Load += new System.EventHandler(this.FormFileStore_Load);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// The list is rebuilt each time the dialog is shown, so it reflects the folder at that
        /// moment.
        /// </summary>
        private void FormFileStore_Load(object sender, EventArgs e) {
            this.LoadSelect();
        }
        private void PushDelete_Click(object sender, EventArgs e) {
            if (MessageBox.Show("Delete the selected item?", "Select", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                // Deletes by the stored full path and then relists; if the last file is removed,
                // LoadSelect disables the list, OK and Delete.
                System.IO.File.Delete(((SelectItem)this.ListSelect.SelectedItem).FilePath);
                this.LoadSelect();
            }
        }
    }


    //---------------------------------------------------------------------------------
    // FileStore is used by the application programmer to issue the file store requests.
    // FileStore handles the file transactions.
    //---------------------------------------------------------------------------------
    public class FileStore {

        //---------------------------
        // select a stored data group
        //---------------------------
        public static String Select(Form parent, String f_dir, String f_prefix) {
            // Stays empty when the user cancels, so callers get String.Empty instead of a name.
            String f_name = String.Empty;
            try {
                FormFileStore dialog = new FormFileStore(f_dir, f_prefix);
                if (dialog.ShowDialog(parent) == DialogResult.OK) {
                    f_name = dialog.FileName;
                }
                // FileName is read from the list control before the dialog is disposed.
                dialog.Dispose();
            }
            catch (Exception ex) {
                throw new Exception("Library.FileStore.Select {" + ex.Message + "}");
            }
            return f_name;
        }


        //--------------------
        // load a stored group
        //--------------------
        public static ArrayList Load(String f_dir, String f_prefix, String f_name) {

            ArrayList group = new ArrayList();
            try {

                // Reverses the display-name transform: "My Setup" with prefix "cfg" opens f_dir +
                // "cfgMy_Setup.XML". The path is plain concatenation, so f_dir needs a trailing
                // separator here, while the dialog passes f_dir straight to Directory.GetFiles.
                FileStream fs1 = new FileStream(f_dir + f_prefix + f_name.Replace(' ', '_') + ".XML", FileMode.Open, FileAccess.Read);

                int n1 = (int)fs1.Length;
                byte[] bytes;
                try {
                    // If the length wraps to a negative int in the cast above, the array size
                    // throws OverflowException and Load reports it.
                    bytes = new byte[n1];
                    fs1.Read(bytes, 0, n1);
                }
                finally {
                    fs1.Close();
                }

                UTF8Encoding utf8 = new UTF8Encoding();
                String markUp = utf8.GetString(bytes, 0, n1);

                XmlDocument markDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                markDoc.XmlResolver = null;
                markDoc.LoadXml(markUp);

                // The indexer returns the document's first child element named Data, so the root
                // element must be Data.
                XmlElement data = markDoc["Data"];
                if (data == null) {
                    throw new Exception("Element \"Data\" not found");
                }

                // Any child that is not an element, such as a comment, aborts the whole load.
                XmlNodeList nodeList = data.ChildNodes;
                int n2 = nodeList.Count;
                for (int i = 0; i < n2; i++) {
                    if (nodeList[i].NodeType == XmlNodeType.Element) {

                        XmlElement element = (XmlElement)nodeList[i];
                        Packet packet = new Packet();
                        // The element name becomes the Packet's Tag, which Save later writes back
                        // as the element name.
                        packet.Tag = element.Name;
                        try {
                            packet.MarkupIn(element.OuterXml, element.Name);
                        }
                        catch (Exception ex) {
                            throw new Exception("Element \"" + element.Name + "\" parse failure {" + ex.Message + "}");
                        }
                        group.Add(packet);
                    }
                    else {
                        throw new Exception("Node \"" + nodeList[i].Name + "\" unknown type");
                    }
                }
            }
            catch (Exception ex) {
                // Inner messages nest, for example "Library.FileStore.Load {Element "X" parse
                // failure {...}}".
                throw new Exception("Library.FileStore.Load   {" + ex.Message + "}");
            }
            return group;
        }

        //-------------------
        // save a data group
        //-------------------
        public static void Save(String f_dir, String f_prefix, String f_name, ArrayList data) {
            try {

                String markUp = String.Empty;

                markUp += "<Data>\r\n";

                int n = data.Count;
                for (int i = 0; i < n; i++) {

                    if (data[i] is Packet) {

                        Packet packet = (Packet)data[i];
                        // The tag is written unescaped as an element name, so it must be a valid
                        // XML name for Load to read the file back.
                        if (packet.Tag == null) {
                            throw new Exception("Item " + i.ToString() + " does not have a name");
                        }

                        String tag = packet.Tag.ToString();

                        markUp = markUp + "<" + tag + ">\r\n";

                        // Writes only the content between the tags, while Load passes the whole
                        // element including its tags to MarkupIn.
                        markUp = markUp + packet.MarkupOut(false);

                        markUp = markUp + "</" + tag + ">\r\n";
                    }
                    else {
                        // One non-Packet item fails the whole save, before any file is opened.
                        throw new Exception("Item " + i.ToString() + " is not a Library.Packet");
                    }
                }
                markUp += "</Data>\r\n";

                // The file is opened only after all the markup has been built, so a bad item
                // leaves the existing file untouched; FileMode.Create then overwrites it.
                FileStream fs1 = new FileStream(f_dir + f_prefix + f_name.Replace(' ', '_') + ".XML", FileMode.Create, FileAccess.Write);

                UTF8Encoding utf8 = new UTF8Encoding();
                // GetBytes does not emit a byte order mark, so the file holds only the encoded
                // markup.
                byte[] bytes = utf8.GetBytes(markUp);
                int n1 = bytes.Length;
                try {
                    fs1.Write(bytes, 0, n1);
                }
                finally {
                    fs1.Close();
                }
            }
            catch (Exception ex) {
                throw new Exception("Library.FileStore.Save   {" + ex.Message + "}");
            }
        }


        //---------------------
        // delete a stored file
        //---------------------
        public static void Delete(String f_dir, String f_prefix, String f_name) {
            try {
                // Builds the same path as Load and Save; File.Delete does not throw when the file
                // does not exist.
                System.IO.File.Delete(f_dir + f_prefix + f_name.Replace(' ', '_') + ".XML");
            }
            catch (Exception ex) {
                throw new Exception("Library.FileStore.Delete {" + ex.Message + "}");
            }
        }
    }
}
