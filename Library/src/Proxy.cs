/*
 * Calls a remote SOAP operation named Service and shows a modal "busy" popup while work runs.
 * ProxySetup holds connection settings and turns them into a configured Manager client, whose
 * Service call sends a Data and Key pair and returns one string, synchronously or through a
 * Begin/End pair. ProxyPopup loads a bitmap from a resource file beside the assembly and builds a
 * black silhouette of it as a drop shadow. DisplayOn shows both as borderless owned forms and
 * disables the owner window; DisplayOff must follow to re-enable that window and dispose the
 * forms.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Web.Services;
using System.Windows.Forms;

namespace Library
{
   [System.Diagnostics.DebuggerStepThroughAttribute()]
   [System.ComponentModel.DesignerCategoryAttribute("code")]
   [WebServiceBindingAttribute(Name="ManagerSoap", Namespace="http://www.telnovio.net/Service/")]
   public class Manager : System.Web.Services.Protocols.SoapHttpClientProtocol {

      public Manager () {
      }

      [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.telnovio.net/Service/Service", RequestNamespace="http://www.telnovio.net/Service/", ResponseNamespace="http://www.telnovio.net/Service/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
      public string Service (string Data, string Key) {
         // Invoke sends the two arguments in this order as the wrapped request elements, and the
         // reply's first element is cast to string, so a reply of another type throws
         // InvalidCastException here.
         object[] results = this.Invoke("Service", new object[] {
                     Data,
                     Key});
         return ((string)(results[0]));
      }

      public System.IAsyncResult BeginService(string Data, string Key, System.AsyncCallback callback, object asyncState) {
         // Starts the same request without blocking; the result is read only by passing the
         // returned IAsyncResult to EndService.
         return this.BeginInvoke("Service", new object[] {
                     Data,
                     Key}, callback, asyncState);
      }

      public string EndService(System.IAsyncResult asyncResult) {
         // EndInvoke blocks until the call started by BeginService finishes and rethrows any
         // failure from it.
         object[] results = this.EndInvoke(asyncResult);
         return ((string)(results[0]));
      }
   }

   public class ProxySetup
   {
      /// <summary>
      /// Plain settings read only when GetManager runs, so changes after that do not reach a
      /// Manager already made.
      /// </summary>
      public  string   ServiceURL;
      public  int      ServiceTimeout;
      public  bool     UseProxy;
      public  string   ProxyHost;
      public  int      ProxyPort;
      public  bool     UseCredential;
      public  string   TheUser;
      public  string   ThePassword;

      // --- Constructor ------------------------------------------------------
      public ProxySetup()
      {
         ServiceURL     = string.Empty;
         ServiceTimeout = 0;
         UseProxy       = false;
         ProxyHost      = string.Empty;
         ProxyPort      = 0;
         UseCredential  = false;
         TheUser        = string.Empty;
         ThePassword    = string.Empty;
      }

      // --- Get Manager ------------------------------------------------------
      public Manager GetManager()
      {
         Manager the_manager;

         the_manager         = new Manager();
         the_manager.Url     = ServiceURL;
         // Timeout is in milliseconds and is passed through unchanged, including the constructor's
         // default of zero.
         the_manager.Timeout = ServiceTimeout;
         // Requests go through the proxy when one is set, with the user and password when those
         // are set too.
         if (UseProxy)
         {
            // Builds the proxy address from host and port alone. UseCredential is ignored when
            // UseProxy is false.
            the_manager.Proxy = new System.Net.WebProxy(ProxyHost,ProxyPort);
            if (UseCredential)
            {
               the_manager.Proxy.Credentials = new System.Net.NetworkCredential(TheUser,ThePassword);
            }
         }
         return the_manager;
      }
   }

   // ----------------------------------------------------------------------
   // -- Proxy Progress indicator ------------------------------------------
   // ----------------------------------------------------------------------
   public class ProxyPopup
   {
      private  bool           State;
      private  ProxyForm      TheShadow;
      private  ProxyForm      TheImage;
      private  int            p_shadow;
      private  Bitmap         p_image;
      private  Bitmap         p_shade;

      // --- Constructor ------------------------------------------------------
      public ProxyPopup()
      {
         string   the_directory;
         string   the_file;

         the_directory = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
         // Keeps everything up to and including the last slash or backslash, so a path such as
         // C:\app\Library.dll becomes C:\app\ and the resource name can be appended directly.
         the_directory = the_directory.Substring(0,the_directory.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
         the_file      = the_directory + "LibProxy.NETRes";
         if (File.Exists(the_file))
         {
            ResLoad              the_reader;
            Bitmap               the_bitmap;
            Bitmap               the_shadow;

            the_reader      = new ResLoad();
            the_bitmap      = the_reader.LoadImage(the_file + "|Service.BMP");
            // White pixels get alpha zero, which the loop below uses to tell the picture from its
            // background.
            the_bitmap.MakeTransparent(Color.White);
            // A new Bitmap starts fully transparent, so only pixels set to black in the loop show.
            // The result is a black silhouette of every non-white pixel of the image.
            the_shadow      = new Bitmap(the_bitmap.Width,the_bitmap.Height);
            for(int y = 0; y < the_bitmap.Height; y++)
            {
               for(int x = 0; x < the_bitmap.Width; x++)
               {
                  Color color = the_bitmap.GetPixel(x,y);

                  if (color.A != 0)
                  {
                     the_shadow.SetPixel(x,y,Color.Black);
                  }
               }
            }
            State          = false;
            p_image        = the_bitmap;
            p_shade        = the_shadow;
            TheShadow      = new ProxyForm(the_shadow);
            TheImage       = new ProxyForm(the_bitmap);
            // Offset in pixels, down and to the right, between the image centre and its shadow's
            // centre.
            p_shadow       = 2;
         }
         else
         {
            // Without the resource file no popup can be built, so construction fails rather than
            // leaving the forms null.
            throw(new Exception("Library.ProxyPopup - File \"" + the_file + "\" is missing"));
         }
      }

      // --- Destructor -------------------------------------------------------
      ~ProxyPopup()
      {
         // The forms belong to the thread that showed them, so a popup left showing is hidden
         // there.
         if (State) TheImage.BeginInvoke(new MethodInvoker(DisplayOff));
      }

      // --- Display On -------------------------------------------------------
      public void DisplayOn(bool fade, Form the_form, Point the_point)
      {
         DisplayOn(fade,the_form,the_point.X,the_point.Y);
      }
      public void DisplayOn(bool fade, Form the_form, int x_pos, int y_pos)
      {
         // Any popup already showing is hidden first, so a second call restarts the display
         // instead of stacking another one. Hiding releases the forms, so new ones are made.
         DisplayOff();
         if (TheImage.IsDisposed)
         {
            TheShadow      = new ProxyForm(p_shade);
            TheImage       = new ProxyForm(p_image);
         }
         TheShadow.Owner      = the_form;
         TheImage.Owner       = the_form;
         // Opacity is zeroed before the forms become visible, so they do not appear at full
         // strength at their old position before Center moves them.
         TheShadow.Opacity    =   0;
         TheImage.Opacity     =   0;
         TheShadow.Visible    = true;
         TheImage.Visible     = true;
         TheImage.Activate();
         // Disabling the owner blocks input to it while the popup shows, giving modal behaviour
         // without ShowDialog.
         the_form.Enabled     = false;
         // Both forms are centred on the given point, with the shadow shifted by p_shadow. For
         // example, a 100 by 60 image at (300,200) puts the image at (250,170) and the shadow at
         // (252,172).
         TheShadow.Center(x_pos + p_shadow,y_pos + p_shadow);
         TheImage.Center(x_pos,y_pos);
         if (fade)
         {
            TheImage.Opacity = 0.1;
            Wait();
            TheImage.Opacity = 0.5;
            Wait();
         }
         TheImage.Opacity  = 1;
         TheShadow.Opacity = 0.3;
         // Set last, so DisplayOff does nothing until the popup is fully shown.
         State        = true;
      }

      // --- Display Off ------------------------------------------------------
      public void DisplayOff()
      {
         DisplayOff(false);
      }
      public void DisplayOff(bool fade)
      {
         if (State)
         {
            // Cleared before the fade, whose Wait pumps messages; a nested DisplayOff reached from
            // there finds State false and returns at once.
            State         = false;
            TheShadow.Opacity = 0;
            if (fade)
            {
               TheImage.Opacity = 0.5;
               Wait();
               TheImage.Opacity = 0.1;
               Wait();
            }
            TheImage.Opacity = 0;
            Form the_form     = TheImage.Owner;
            // Uses the owner set in DisplayOn and re-enables and reactivates it before the forms
            // are hidden, so focus returns to that window.
            the_form.Enabled   = true;
            the_form.Activate();
            TheImage.Visible   = false;
            TheShadow.Visible  = false;
            // Both forms are disposed here; DisplayOn makes new ones to show again.
            TheImage.Dispose();
            TheShadow.Dispose();
         }
      }

      private void Wait()
      {
         // DateTime ticks are units of 100 nanoseconds.
         long start = DateTime.Now.Ticks;

         while((DateTime.Now.Ticks - start) < 50)
         {
            // Processes pending messages so each opacity step is painted before the next one is
            // set. Other handlers on this thread may also run during the loop.
            Application.DoEvents();
         }

      }

      //===== ProxyForm Class ===============================================
      public class ProxyForm : System.Windows.Forms.Form
      {
         Bitmap TheBitmap;

         // --- Constructor -------------------------------------------------
         public ProxyForm(Bitmap the_bitmap)
         {
            TheBitmap               = the_bitmap;
            ClientSize              = new Size(TheBitmap.Width,TheBitmap.Height);
            ControlBox              = false;
            Cursor                  = Cursors.WaitCursor;
            FormBorderStyle         = FormBorderStyle.None;
            MaximizeBox             = false;
            MinimizeBox             = false;
            Name                    = "ProxyForm";
            ShowInTaskbar           = false;
            StartPosition           = FormStartPosition.CenterParent;
            // Pixels left in the form's background colour are see-through. The bitmap's
            // transparent pixels leave that colour showing, so only the picture or silhouette
            // appears on screen.
            TransparencyKey         = BackColor;
            Paint += new PaintEventHandler(FormProxy_Paint);
         }

         // --- Center form -------------------------------------------------
         public void Center(int x_pos, int y_pos)
         {
            // Location is the top-left corner, so half the form's size is subtracted on each axis
            // to put the form's centre on the given point.
            Location = new Point(x_pos - this.Size.Width/2, y_pos - this.Size.Height/2);
         }

         // --- Paint form --------------------------------------------------
         private void FormProxy_Paint(object sender, PaintEventArgs e)
         {
            // Drawn at the top-left with no scaling; ClientSize was set to the bitmap's size in
            // the constructor so the picture fills the form exactly.
            e.Graphics.DrawImage(TheBitmap,0,0);
         }
      }

   }

   public enum ProxyMode
   {
      Local   = 0,
      Service = 1,
   }
}
