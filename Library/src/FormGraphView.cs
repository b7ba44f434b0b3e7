/*
 * A modal dialog lets the user set a graph's view angle, light angle, title position and legend
 * position by dragging four round handles over a rendered preview of the graph. TheGraph's setter
 * copies the graph's values into the handle state and renders the preview. Mouse events then
 * hit-test the handles and update that state, re-rendering on every move when the real-time box is
 * ticked and otherwise only on release. Painting composes the preview and the handles off screen.
 * On closing, the real-time choice is saved to an init file beside the assembly, and on OK the
 * handle values are written back to the graph.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using Library;

namespace Library
{
    /// <summary>
    /// Interactive graph view settings dialog
    /// </summary>
    public class FormGraphView : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button PushOK;
        private System.Windows.Forms.Button PushCancel;
        private System.Windows.Forms.CheckBox CheckRefresh;
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Top-left corner of the preview in client pixels; the title and legend fractions and both
        /// angle centres are measured from it and from bsize.
        /// </summary>
        private Point bpos;
        private Size bsize;
        /// <summary>
        /// Last preview rendered by Build; Paint draws it, so it stays null until TheGraph is set.
        /// </summary>
        private Bitmap bview;
        private Graph graph;
        /// <summary>
        /// Angle handles for the view and the light, both turning about the preview centre.
        /// </summary>
        private MyAngle aview,alight;
        /// <summary>
        /// Title and legend positions as fractions of the preview size, kept in 0 to 1 by the drag
        /// code.
        /// </summary>
        private PointF ptitle,plegend;
        /// <summary>
        /// Rotation handle images indexed by RotateIndex, 0 to 27.
        /// </summary>
        private Bitmap[] irotate;
        private Bitmap ilight;
        private Bitmap ititle, ilegend;
        /// <summary>
        /// mover is the handle under the mouse and mdrag the one being dragged, both using
        /// MouseTarget's codes 0 to 4; mdrag is nonzero only between MouseDown and MouseUp.
        /// </summary>
        private int mover,mdrag;

        /// <summary>
        /// Path of the init file that keeps the real-time setting between runs.
        /// </summary>
        private string IName;
        private InitFile Init;

        /// <summary>
        /// Creates the dialog
        /// </summary>
        public FormGraphView()
        {
            //
            // Windows Form Designer support
            //
            InitializeComponent();

            // The preview and its handles are laid out in pixels, so the form keeps its size
            // whatever the font.
            AutoScale = false;
            // Asked for again now the title bar is on: Mono keeps the window size when it appears and
            // the client area shrinks, where .NET keeps the client size.
            ClientSize = new Size(382,288);
            // Preview above the buttons, with both angle handles turning about its centre.
            bpos = new Point(31,10);
            bsize = new Size(320,240);
            aview = new MyAngle();
            alight = new MyAngle();
            // Radius must be set before the limits, since their setters convert through it; the
            // centre is 31+320/2 = 191 and 10+240/2 = 130.
            aview.radius = alight.radius = 100;
            aview.xbase = alight.xbase = bpos.X+bsize.Width/2;
            aview.ybase = alight.ybase = bpos.Y+bsize.Height/2;
            // The limits are Graph's own clamps.
            aview.XMin = -25; aview.XMax = 25; aview.YMin = 0; aview.YMax = 20;
            // Each limit becomes a pixel offset truncated toward zero: view X of ±25 degrees gives
            // ±42 and Y of 0 to 20 gives 0 to 34; light X of ±45 gives ±70 and Y of -75 to -25
            // gives -96 to -42, so the light handle stays above the centre.
            alight.XMin = -45; alight.XMax = 45; alight.YMin = -75; alight.YMax = -25;
            // 28 images match the 7 columns by 4 rows of RotateIndex; all are the same red handle
            // here.
            irotate = new Bitmap[28];
            for(int i=0;i<28;i++) irotate[i] = Handle(Color.Red);
            ilight = Handle(Color.Yellow);
            ititle = Handle(Color.Blue);
            ilegend = Handle(Color.Green);
            // CodeBase is a URI, so it goes through Uri.LocalPath to get a file path before the
            // directory is taken.
            IName = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath) + System.IO.Path.DirectorySeparatorChar + "FormGraphView.Init";
            Init = new InitFile();
            Init.FileLoad(IName);
            // Any stored value other than 1 leaves the box unticked.
            CheckRefresh.Checked = (Init.GetInt32("Refresh") == 1);
        }

        /// <summary>
        /// A plain round handle image
        /// </summary>
        static Bitmap Handle(Color color)
        {
            // The 13-pixel circle sits inside a 16-pixel image, and hit boxes are sized from the
            // image, so they are slightly larger than the circle.
            Bitmap b = new Bitmap(16,16);
            Graphics g = Graphics.FromImage(b);
            g.FillEllipse(new SolidBrush(color),1,1,13,13);
            g.DrawEllipse(Pens.Black,1,1,13,13);
            // The Graphics is released before returning; the bitmap goes to the caller.
            g.Dispose();
            return b;
        }

        /// <summary>
        /// Graph being edited
        /// </summary>
        public Graph TheGraph {
            set {
                graph = value;
                // The graph is read into the handles first, because Build writes the handle values
                // back into the graph before drawing.
                aview.X = graph.ViewX;
                aview.Y = graph.ViewY;
                alight.X = graph.LightX;
                alight.Y = graph.LightY;
                ptitle.X = graph.TitleX;
                ptitle.Y = graph.TitleY;
                plegend.X = graph.LegendX;
                plegend.Y = graph.LegendY;
                // Paint needs bview, so this property has to be set before the form is shown.
                Build();
                this.Refresh();
            }
            get {
                return graph;
            }
        }

        /// <summary>
        /// Builds the preview image
        /// </summary>
        void Build()
        {
            // Layout is read before and written back after drawing, so whatever Draw does to it,
            // the graph's layout string ends up as it was.
            string lay = graph.Layout;
            // The working values are pushed into the graph itself; the preview is drawn from the
            // graph, not from a copy.
            graph.ViewX = aview.X;
            graph.ViewY = aview.Y;
            graph.LightX = alight.X;
            graph.LightY = alight.Y;
            graph.TitleX = ptitle.X;
            graph.TitleY = ptitle.Y;
            graph.LegendX = plegend.X;
            graph.LegendY = plegend.Y;
            bview = graph.Draw(bsize);
            graph.Layout = lay;
        }

        /// <summary>
        /// Index of the rotation handle image for the current view angle
        /// </summary>
        int RotateIndex() {
            int col,row,sum;
            // Column from X in 6-degree bands: below -18 is 0, -6 up to 6 is 3, 18 and above is 6.
            if(aview.X<-18f) {
                col = 0;
            } else if(aview.X<-12f) {
                col = 1;
            } else if(aview.X<-6f) {
                col = 2;
            } else if(aview.X<6f) {
                col = 3;
            } else if(aview.X<12f) {
                col = 4;
            } else if(aview.X<18f) {
                col = 5;
            } else {
                col = 6;
            }
            // Row from Y in 5-degree bands, 0 to 3.
            if(aview.Y<5f) {
                row = 0;
            } else if(aview.Y<10f) {
                row = 1;
            } else if(aview.Y<15f) {
                row = 2;
            } else {
                row = 3;
            }
            // Example: X = -20 and Y = 12 give column 0, row 2 and index 2; X = 25 and Y = 20 give
            // 6*4+3 = 27, the highest index.
            sum = col*4 + row;
            return sum;
        }

        /// <summary>
        /// Handle under the mouse (0: none)
        /// </summary>
        int MouseTarget(int mx,int my) {
            // Codes: 1 view, 2 light, 3 title, 4 legend, 0 none.
            int target = 0;
            Point cpos;
            Size csiz;
            // Handles are tested as view, light, title, legend, the reverse of Paint's drawing
            // order, so where handles overlap the one drawn on top wins.
            int ind = RotateIndex();
            cpos = aview.GetPoint();
            csiz = irotate[ind].Size;
            // Each hit box is the handle image centred on its point.
            Rectangle crec = new Rectangle(cpos.X-csiz.Width/2,cpos.Y-csiz.Height/2,csiz.Width,csiz.Height);
            if(crec.Contains(mx,my)) {
                target = 1;
            } else {
                cpos = alight.GetPoint();
                csiz = ilight.Size;
                crec = new Rectangle(cpos.X-csiz.Width/2,cpos.Y-csiz.Height/2,csiz.Width,csiz.Height);
                if(crec.Contains(mx,my)) {
                    target = 2;
                } else {
                    // Fractions map to pixels from the preview corner: a title at (0.5,0.1) gives
                    // (31+160, 10+24) = (191,34) and a 16-pixel box from (183,26).
                    cpos = new Point(bpos.X+(int)(ptitle.X*bsize.Width),bpos.Y+(int)(ptitle.Y*bsize.Height));
                    csiz = ititle.Size;
                    crec = new Rectangle(cpos.X-csiz.Width/2,cpos.Y-csiz.Height/2,csiz.Width,csiz.Height);
                    if(crec.Contains(mx,my)) {
                        target = 3;
                    } else {
                        cpos = new Point(bpos.X+(int)(plegend.X*bsize.Width),bpos.Y+(int)(plegend.Y*bsize.Height));
                        csiz = ilegend.Size;
                        crec = new Rectangle(cpos.X-csiz.Width/2,cpos.Y-csiz.Height/2,csiz.Width,csiz.Height);
                        if(crec.Contains(mx,my)) {
                            target = 4;
                        }
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer components are disposed here.
            if( disposing ) {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PushCancel = new System.Windows.Forms.Button();
            this.PushOK = new System.Windows.Forms.Button();
            this.CheckRefresh = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // PushCancel
            // 
            this.PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.PushCancel.Location = new System.Drawing.Point(196, 260);
            this.PushCancel.Name = "PushCancel";
            this.PushCancel.Size = new System.Drawing.Size(64, 24);
            this.PushCancel.TabIndex = 2;
            this.PushCancel.Text = "Cancel";
            // 
            // PushOK
            // 
            this.PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.PushOK.Location = new System.Drawing.Point(124, 260);
            this.PushOK.Name = "PushOK";
            this.PushOK.Size = new System.Drawing.Size(64, 24);
            this.PushOK.TabIndex = 1;
            this.PushOK.Text = "OK";
            // 
            // CheckRefresh
            // 
            this.CheckRefresh.Location = new System.Drawing.Point(32, 264);
            this.CheckRefresh.Name = "CheckRefresh";
            this.CheckRefresh.Size = new System.Drawing.Size(84, 16);
            this.CheckRefresh.TabIndex = 0;
            this.CheckRefresh.Text = "Real-Time";
            // 
            // FormGraphView
            // 
            this.AcceptButton = this.PushOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.PushCancel;
            this.ClientSize = new System.Drawing.Size(382, 288);
            this.ControlBox = false;
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.CheckRefresh,
                                                                          this.PushCancel,
                                                                          this.PushOK});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormGraphView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Graph View";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormGraphView_MouseDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormGraphView_Closing);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormGraphView_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormGraphView_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormGraphView_MouseMove);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event_Handling
        /// <summary>
        /// Background is painted in FormGraphView_Paint
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Paints the preview and the handles
        /// </summary>
        private void FormGraphView_Paint(object sender, PaintEventArgs e)
        {
            Brush sbrush;
            Size csiz = this.ClientSize;
            // Everything is drawn into an offscreen bitmap the size of the client area and copied
            // in one call; with OnPaintBackground empty this keeps the form from flickering during
            // drags.
            Bitmap tim = new Bitmap(csiz.Width,csiz.Height);
            Graphics sg = Graphics.FromImage(tim);

            // background
            sbrush = new SolidBrush(this.BackColor);
            sg.FillRectangle(sbrush,0,0,csiz.Width,csiz.Height);
            sbrush.Dispose();

            // preview image
            sg.DrawImage(bview,bpos.X,bpos.Y);

            Point cpos;
            Size csiz2;
            ImageAttributes tattr = new ImageAttributes();
            // The hovered handle (mover) is drawn through these attributes with a changed gamma so
            // it stands out.
            tattr.SetGamma(0.6f);
            // legend handle
            cpos = new Point(bpos.X+(int)(plegend.X*bsize.Width),bpos.Y+(int)(plegend.Y*bsize.Height));
            csiz2 = ilegend.Size;
            if(mover==4) {
                sg.DrawImage(ilegend,new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height),0,0,csiz2.Width,csiz2.Height,GraphicsUnit.Pixel,tattr);
            } else {
                sg.DrawImage(ilegend,new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height));
            }
            // title handle
            cpos = new Point(bpos.X+(int)(ptitle.X*bsize.Width),bpos.Y+(int)(ptitle.Y*bsize.Height));
            csiz2 = ititle.Size;
            if(mover==3) {
                sg.DrawImage(ititle,new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height),0,0,csiz2.Width,csiz2.Height,GraphicsUnit.Pixel,tattr);
            } else {
                sg.DrawImage(ititle,new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height));
            }
            // light handle
            cpos = alight.GetPoint();
            csiz2 = ilight.Size;
            if(mover==2) {
                sg.DrawImage(ilight,new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height),0,0,csiz2.Width,csiz2.Height,GraphicsUnit.Pixel,tattr);
            } else {
                sg.DrawImage(ilight,new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height));
            }
            // view angle handle
            int ind = RotateIndex();
            cpos = aview.GetPoint();
            csiz2 = irotate[ind].Size;
            if(mover==1) {
                sg.DrawImage(irotate[ind],new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height),0,0,csiz2.Width,csiz2.Height,GraphicsUnit.Pixel,tattr);
            } else {
                sg.DrawImage(irotate[ind],new Rectangle(cpos.X-csiz2.Width/2,cpos.Y-csiz2.Height/2,csiz2.Width,csiz2.Height));
            }

            tattr.Dispose();
            sg.Dispose();
            e.Graphics.DrawImage(tim,0,0);
            tim.Dispose();
        }

        /// <summary>
        /// Saves the real-time setting and applies the values on OK
        /// </summary>
        private void FormGraphView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The real-time setting is saved whether the dialog closes with OK or Cancel.
            int flag = 0;

            if(CheckRefresh.Checked) {
                flag = 1;
            }
            Init.TokenSet("Refresh",flag);
            Init.FileSave(IName);

            // On OK the handle values go to the graph whether or not a Build ran after the last
            // change.
            if(this.DialogResult == DialogResult.OK) {
                graph.ViewX = aview.X;
                graph.ViewY = aview.Y;
                graph.LightX = alight.X;
                graph.LightY = alight.Y;
                graph.TitleX = ptitle.X;
                graph.TitleY = ptitle.Y;
                graph.LegendX = plegend.X;
                graph.LegendY = plegend.Y;
            }
        }

        /// <summary>
        /// Drags the selected handle or highlights the one under the mouse
        /// </summary>
        private void FormGraphView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            int ind;
            // While dragging, the handle follows the mouse; the preview is re-rendered only if
            // real-time is ticked, otherwise Refresh moves the handles over the old preview.
            if(mdrag != 0) {
                switch(mdrag) {
                case 1:     // view angle
                    aview.SetPoint(e.X,e.Y);
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                case 2:     // light
                    alight.SetPoint(e.X,e.Y);
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                case 3:     // title
                    // Mouse pixels become fractions of the preview clamped to 0 to 1: e.X = 10
                    // gives (10-31)/320, below 0, so 0.
                    ptitle.X = Math.Max(0f,Math.Min(1f,(float)(e.X-bpos.X)/(float)bsize.Width));
                    ptitle.Y = Math.Max(0f,Math.Min(1f,(float)(e.Y-bpos.Y)/(float)bsize.Height));
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                case 4:     // legend
                    plegend.X = Math.Max(0f,Math.Min(1f,(float)(e.X-bpos.X)/(float)bsize.Width));
                    plegend.Y = Math.Max(0f,Math.Min(1f,(float)(e.Y-bpos.Y)/(float)bsize.Height));
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                }
            } else {
                // Not dragging: the form repaints only when the hovered handle changes, so plain
                // movement costs no redraw.
                ind = MouseTarget(e.X,e.Y);
                if(mover != ind) {
                    mover = ind;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Starts dragging the handle under the mouse
        /// </summary>
        private void FormGraphView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Hover is recomputed here, as the press may come without a move event over the
            // handle.
            int ind = MouseTarget(e.X,e.Y);
            if(mover != ind) {
                mover = ind;
                this.Refresh();
            }
            // A press on empty space sets mdrag to 0, so nothing is dragged.
            mdrag = mover;
            if(mdrag != 0) {
                switch(mdrag) {
                case 1:     // view angle
                    // The handle jumps to the press point at once, as a first drag step.
                    aview.SetPoint(e.X,e.Y);
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                case 2:     // light
                    alight.SetPoint(e.X,e.Y);
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                case 3:     // title
                    ptitle.X = Math.Max(0f,Math.Min(1f,(float)(e.X-bpos.X)/(float)bsize.Width));
                    ptitle.Y = Math.Max(0f,Math.Min(1f,(float)(e.Y-bpos.Y)/(float)bsize.Height));
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                case 4:     // legend
                    plegend.X = Math.Max(0f,Math.Min(1f,(float)(e.X-bpos.X)/(float)bsize.Width));
                    plegend.Y = Math.Max(0f,Math.Min(1f,(float)(e.Y-bpos.Y)/(float)bsize.Height));
                    if(CheckRefresh.Checked) Build();
                    this.Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// Ends dragging and rebuilds the preview
        /// </summary>
        private void FormGraphView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A release after a press outside every handle does nothing.
            if(mdrag != 0) {
                mdrag = 0;
                // Hover is recomputed where the button was released, which may be off the dragged
                // handle.
                mover = MouseTarget(e.X,e.Y);
                // Build runs regardless of the real-time box, so the preview catches up after a
                // drag made with it off.
                Build();
                this.Refresh();
            }
        }
        #endregion

        #region PRIVATE CLASS
        /// <summary>
        /// Angle handle moved on a circle of the given radius
        /// </summary>
        protected class MyAngle
        {
            /// <summary>
            /// X and Y are angles in degrees; GetPoint and SetPoint turn them into and out of pixel
            /// offsets equal to radius times the sine.
            /// </summary>
            public float X,Y;
            public float radius;
            /// <summary>
            /// Limits as pixel offsets from the centre, truncated to int when set.
            /// </summary>
            private int xmin,xmax,ymin,ymax;
            /// <summary>
            /// Centre in client pixels.
            /// </summary>
            public int xbase,ybase;

            /// <summary>
            /// Creates an angle handle
            /// </summary>
            public MyAngle()
            {
                X = 0;
                Y = 0;
                radius = 0;
                xmin = 0;
                xmax = 0;
                ymin = 0;
                ymax = 0;
                xbase = 0;
                ybase = 0;
            }

            /// <summary>
            /// Movement limits, given as angles and stored as offsets
            /// </summary>
            public float XMin { set { xmin = (int)Sin(value); } }
            /// <summary>
            /// Each setter uses the current radius; with radius 0 every limit becomes 0.
            /// </summary>
            public float XMax { set { xmax = (int)Sin(value); } }
            public float YMin { set { ymin = (int)Sin(value); } }
            public float YMax { set { ymax = (int)Sin(value); } }

            /// <summary>
            /// Screen point of the current angles
            /// </summary>
            public Point GetPoint()
            {
                Point rt = Point.Empty;
                // Offsets are truncated toward zero: X = 10 with radius 100 gives 17.36, so 17
                // pixels right of xbase.
                rt.X = xbase + (int)Sin(X);
                rt.Y = ybase + (int)Sin(Y);
                return rt;
            }

            /// <summary>
            /// Sets the angles from a screen point within the limits
            /// </summary>
            public void SetPoint(int px,int py)
            {
                // Inverse of GetPoint: offset from the centre, clamped to the limits, then arcsine
                // back to degrees rounded to two places.
                px = px - xbase;
                py = py - ybase;
                // With a positive radius each limit is at most radius in size, so the argument
                // passed to Math.Asin stays within -1 to 1.
                px = Math.Max(Math.Min(px,xmax),xmin);
                py = Math.Max(Math.Min(py,ymax),ymin);
                // Example: a press 42 pixels right of the centre with radius 100 gives asin(0.42)
                // = 24.83 degrees.
                X = (float)Math.Round(Asin(px),2);
                Y = (float)Math.Round(Asin(py),2);
            }

            private float Degree_Radian(float a) {
                return (float)(a*Math.PI/180.0);
            }
            private float Radian_Degree(float a) {
                return (float)(a/Math.PI*180.0);
            }
            /// <summary>
            /// Returns a pixel offset rather than a plain sine: radius times the sine of an angle
            /// in degrees.
            /// </summary>
            private float Sin(float a) {
                return (float)(radius * Math.Sin(Degree_Radian(a)));
            }
            /// <summary>
            /// Inverse of Sin, from a pixel offset back to degrees.
            /// </summary>
            private float Asin(float d) {
                return Radian_Degree((float)Math.Asin(d/radius));
            }
        }
        #endregion
    }
}
