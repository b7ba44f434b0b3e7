/*
 * Implements a Windows Forms control that draws a sparse grid of text cells as a ledger: fixed
 * heading rows stay at the top and the body rows below them scroll vertically. Each cell keeps its
 * text, alignment and indexes into pooled fonts and brushes. Changing the grid recomputes pixel
 * totals, resizes the scroll bar and repaints. Painting goes through offscreen bitmaps. Mouse
 * movement maps pixels to a tracked cell, which drives hot-track shadowing, the tip popup and the
 * CellOver and CellClick events.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Library
{
 // Delegates
 public delegate void EventLedgerCellOver( int x , int y );
 public delegate void EventLedgerCellClick( int x , int y , Rectangle cell_rectangle , Point mouse_offset , MouseButtons mouse_button );
 public delegate void EventLedgerScrolled();

 public class CtrlLedger: Control
 {
  // Cell coordinates by name; cells are 1-based
  public int Col1 { get { return 1; } }
  public int Col2 { get { return 2; } }
  public int Col3 { get { return 3; } }
  public int Col4 { get { return 4; } }
  public int Col5 { get { return 5; } }
  public int Col6 { get { return 6; } }
  public int Col7 { get { return 7; } }
  public int Col8 { get { return 8; } }
  public int Col9 { get { return 9; } }
  public int Col10 { get { return 10; } }
  public int Row1 { get { return 1; } }
  public int Row2 { get { return 2; } }
  public int Row3 { get { return 3; } }
  public int Row4 { get { return 4; } }

  /// <summary>
  /// Vertical scroll bar placed along the right edge below the headings; its Value is the body's
  /// pixel scroll offset, copied into index.
  /// </summary>
  VScrollBar ScrollV;

  /// <summary>
  /// Last mouse position passed to CellTest; starting at -1 means the first move is always tested.
  /// </summary>
  int x_mouse , y_mouse;

  /// <summary>
  /// Tip popup shown t_offset pixels below and right of the cursor; t_on and t_off are passed
  /// through as its timer values.
  /// </summary>
  TipPopup t_popup;
   int t_offset;
   int t_on , t_off;

   bool t_active;

   /// <summary>
   /// Setting the value hides any showing popup when the tip was active before the change, whatever
   /// the new value is.
   /// </summary>
   public bool TipActive
   {
    get
    {
     return t_active;
    }
    set
    {
     if( t_active )
     {
      t_popup.DisplayOff();
     }
     t_active = value;
    }
   }

   /// <summary>
   /// Cell under the mouse (x_track, y_track, 0 when none) and its pixel rectangle; track is the
   /// hot-tracking switch, not a flag for this cell.
   /// </summary>
   Rectangle r_track;
   int x_track , y_track;
   bool track;

   /// <summary>
   /// Repaints right away so the shadow on the tracked cell appears or disappears.
   /// </summary>
   public bool HotTracking
   {
    get
    {
     return track;
    }
    set
    {
     track = value;
     DisplayDraw();
    }
   }

  /// <summary>
  /// Pool of fonts shared by cells; a cell stores an index into this list rather than its own Font.
  /// </summary>
  ArrayList flist;
   protected class MyFont
   {
    public Font f;

    public MyFont( string fname , int fsize , FontStyle fstyle )
    {
     // Font constructor pixel size
     f = new Font( fname , fsize , fstyle , GraphicsUnit.Pixel );
    }
    /// <summary>
    /// Matches by case-insensitive name, pixel size and style, so equal requests reuse one pooled
    /// font.
    /// </summary>
    public bool Test( string fname , int fsize , FontStyle fstyle )
    {
     bool eq = false;

     if( string.Compare( f.Name , fname , true ) == 0 )
     if( f.Size == fsize )
     if( f.Style == fstyle ) eq = true;

     return eq;
    }
   }
   
  /// <summary>
  /// Pool of solid brushes; cells store an index, or -1 to mean the control's own BackColor or
  /// ForeColor.
  /// </summary>
  ArrayList blist;
   protected class MyBrush
   {
    public SolidBrush b;

    public MyBrush( Color bcolor )
    {
     b = new SolidBrush( bcolor );
    }
    /// <summary>
    /// Compares the ARGB channels only, so two colors with equal values match even when one is
    /// named and one is not.
    /// </summary>
    public bool Test( Color bcolor )
    {
     bool eq = false;

     if( b.Color.A == bcolor.A )
     if( b.Color.R == bcolor.R )
     if( b.Color.G == bcolor.G )
     if( b.Color.B == bcolor.B ) eq = true;

     return eq;
    }
   }

   /// <summary>
   /// One grid cell: pool indexes, the text, its measured size and its alignment codes, snapshotted
   /// from the control when the cell is set.
   /// </summary>
   protected class CellItem
   {
    public int fnum , bnum_back , bnum_text;
    public string tstring;
    public Size tsize;
    public int x_align , y_align;

    public CellItem()
    {
     fnum = 0;
     bnum_back = 0;
     bnum_text = 0;
     tstring = string.Empty;
     tsize = Size.Empty;
     x_align = 0;
     y_align = 0;
    }
    /// <summary>
    /// Measures with GenericTypographic, the format DoDraw uses, so the stored size matches the
    /// drawn text; empty text measures as Size.Empty.
    /// </summary>
    public void DoSize( Graphics g , Font f )
    {
     if( tstring.Length != 0 )
     {
      tsize = g.MeasureString( tstring , f , 0 , StringFormat.GenericTypographic ).ToSize();
     }
     else tsize = Size.Empty;
    }
    public void DoDraw( Graphics g , Point cpos , Size csize , Brush b , Font f )
    {
     DoDraw( g , cpos , csize , b , f , false );
    }
    public void DoDraw( Graphics g , Point cpos , Size csize , Brush b , Font f , bool tshadow )
    {
     if( tstring.Length != 0 )
     {
      int px = cpos.X;
      int py = cpos.Y;

      // The left case, like any other value, leaves px at the cell's left edge.
      switch( x_align )
      {
       case GridContent.AlignCenter: px = cpos.X + ( csize.Width / 2 ) - ( tsize.Width / 2 ); break;
       case GridContent.AlignRight: px = cpos.X + csize.Width - tsize.Width; break;
      }
      // 0 keeps the text at the top; 1 centers it, e.g. cell height 16 and text height 12 give py
      // = top + 8 - 6 = top + 2; 2 puts it at the bottom.
      switch( y_align )
      {
       case 1: py = cpos.Y + ( csize.Height / 2 ) - ( tsize.Height / 2 ); break;
       case 2: py = cpos.Y + csize.Height - tsize.Height; break;
      }

      // Skips drawing text that lies wholly outside the clip region.
      if( g.IsVisible( px , py , tsize.Width , tsize.Height ) )
      {
       // The shadow draws the text a second time one pixel to the left, giving the tracked cell a
       // bolder look.
       if( tshadow ) g.DrawString( tstring , f , b , px-1 , py , StringFormat.GenericTypographic );
       g.DrawString( tstring , f , b , px , py , StringFormat.GenericTypographic );
      }
     }
    }
   }
   
   /// <summary>
   /// Default column width (80) and row height (16) that DoGrow gives to new columns and rows.
   /// </summary>
   int x_cell , y_cell;
   public string FontName;
   public int FontSize;
   public bool FontBold , FontUnder , FontItalic;
   public Color ColorOfBack , ColorOfText;
   int x_align , y_align;
  
   /// <summary>
   /// Only the GridContent alignment constants are accepted; any other value throws.
   /// </summary>
   public int CellAlignX
   {
    get
    {
     return x_align;
    }
    set
    {
     switch( value )
     {
      case GridContent.AlignLeft: case GridContent.AlignCenter: case GridContent.AlignRight: x_align = value; break;
      default: throw new Exception( "Library.CtrlLedger - Invalid alignment" );
     }
    }
   }
   public int CellAlignY
   {
    get
    {
     return y_align;
    }
    set
    {
     switch( value )
     {
      case 0: case 1: case 2: y_align = value; break;
      default: throw new Exception( "Library.CtrlLedger - Invalid alignment" );
     }
    }
   }

   /// <summary>
   /// Number of columns (Width) and rows (Height); gcell is one larger in each dimension.
   /// </summary>
   Size gsize;
   /// <summary>
   /// Row 0 holds boxed column widths, column 0 holds boxed row heights, [0,0] is 0, and cells
   /// [x,y] for x, y &gt;= 1 hold a CellItem or null.
   /// </summary>
   object[ , ] gcell;
   public void Reset()
   {
    // The pools are cleared with the grid because every cell indexes into them.
    flist.Clear();
    blist.Clear();
    DefFont();
    DefColor();
    x_align = 0;
    y_align = 0;
    EmptyGrid();
    suspended = false;
    hsize = 0;
    hpel = 0;
    bpel = 0;
    index = 0;
    ScrollResize();
    DisplayDraw();
   }
   public void Set( int x , int y , string text )
   {
    if( x < 1 || y < 1 ) throw new Exception( "Library.CtrlLedger - Invalid index" );
    DoCell( x , y , text );
   }
   /// <summary>
   /// Returns an empty string for coordinates past the grid or for a cell that was never set.
   /// </summary>
   public string Get( int x , int y )
   {
    if( x < 1 || y < 1 ) throw new Exception( "Library.CtrlLedger - Invalid index" );
    string text = string.Empty;
    if( x <= gsize.Width )
    if( y <= gsize.Height )
    if( gcell[ x , y ] is CellItem )
    {
     CellItem ci = (CellItem)gcell[ x , y ];
     text = ci.tstring;
    }
    return text;
   }
   public string this[ int x , int y ]
   {
    get
    {
     return Get( x , y );
    }
    set
    {
     Set( x , y , value );
    }
   }

   /// <summary>
   /// Unlike YSize, this stores the width without recomputing totals or repainting, so the new
   /// width shows at the next paint.
   /// </summary>
   public void XSize( int x , int pixel )
   {
    if( x < 1 ) throw new Exception( "Library.CtrlLedger - Invalid index" );
    DoGrow( x , 0 );
    gcell[ x , 0 ] = pixel;
   }
   /// <summary>
   /// Row heights feed hpel and bpel, so the totals and scroll bar are refreshed before repainting.
   /// </summary>
   public void YSize( int y , int pixel )
   {
    if( y < 1 ) throw new Exception( "Library.CtrlLedger - Invalid index" );
    DoGrow( 0 , y );
    gcell[ 0 , y ] = pixel;
    PixelTotal();
    ScrollResize();
    DisplayDraw();
   }

   /// <summary>
   /// While true, DisplayDraw does nothing; Resume clears it and repaints once.
   /// </summary>
   bool suspended;
   public void Suspend()
   {
    suspended = true;
   }
   public void Resume()
   {
    suspended = false;
    DisplayDraw();
   }

   /// <summary>
   /// hsize counts heading rows; hpel and bpel are the pixel heights of headings and body; index is
   /// the body's scroll offset in pixels.
   /// </summary>
   int hsize , hpel , bpel , index;
   public int HeadingSize
   {
    get
    {
     return hsize;
    }
    // Changing which rows are headings changes both pixel totals, so the scroll offset is reset to
    // the top.
    set
    {
     if( value < 0 ) throw new Exception( "Library.CtrlLedger - Invalid size" );
     hsize = value;
     PixelTotal();
     index = 0;
     ScrollResize();
     DisplayDraw();
    }
   }

   /// <summary>
   /// Off-screen graphics used only to measure cell text in DoCell.
   /// </summary>
   Graphics gtest;

   public CtrlLedger()
   {
    // attributes
    TabStop = false;

    // handlers
    Paint += new PaintEventHandler( Ledger_Paint );
    Resize += new EventHandler( Ledger_Resize );
    MouseMove += new MouseEventHandler( Ledger_MouseMove );
    MouseDown += new MouseEventHandler( Ledger_MouseDown );
    MouseLeave += new EventHandler( Ledger_MouseLeave );

    // vscroll
    ScrollV = new VScrollBar();
    ScrollV.ValueChanged += new EventHandler( ScrollV_ValueChanged );
    Controls.Add( ScrollV );

    x_mouse = -1; y_mouse = -1;
    t_popup = new TipPopup();
    t_offset = 24;
    t_on = 10;
    t_off = 200;
    t_active = false;
    r_track = Rectangle.Empty;
    x_track = 0; y_track = 0;
    track = false;

    flist = new ArrayList();
    blist = new ArrayList();
    x_cell = 80;
    y_cell = 16;
    DefFont();
    DefColor();
    x_align = 0;
    y_align = 0;
    EmptyGrid();
    suspended = false;
    hsize = 0;
    hpel = 0;
    bpel = 0;
    index = 0;

    // test object
    // Bitmap ... Image gave MINUS 1!!
    gtest = Graphics.FromImage( new Bitmap( 1 , 1 ) );
   }

   // events
   public event EventLedgerCellOver CellOver;
   public event EventLedgerCellClick CellClick;
   public event EventLedgerScrolled Scrolled;

   // methods
   protected override void OnPaintBackground( PaintEventArgs pevent )
   {
    // No background at runtime => fast display
   }
   /// <summary>
   /// Shows the tracked cell's text in the popup only when it is non-empty; any other cell hides
   /// the popup. The text is prefixed with the cell font's name, its height scaled by 150 percent
   /// (height 14 gives 21) and its style flags.
   /// </summary>
   void ResolveTip()
   {
    if( t_active )
    {
     bool off = true;
     if( x_track > 0 )
     if( y_track > 0 )
     if( gcell[ x_track , y_track ] is CellItem )
     {
      CellItem ci = (CellItem)gcell[ x_track , y_track ];
      if( ci.tstring.Length > 0 )
      {
       Font f = ((MyFont)flist[ ci.fnum ]).f;
       // note passing * 150 percent
       string ts = "~Font," + f.Name + "," + ( f.Height * 150 / 100 ).ToString() + "," + f.Bold.ToString() + "," + f.Underline.ToString() + "," + f.Italic.ToString() + "~" + ci.tstring;
       // TopLevelControl is cast to Form, so the control is expected to sit inside a Form.
       t_popup.DisplayTimer( true , (Form)TopLevelControl , ts , Cursor.Position.X + t_offset , Cursor.Position.Y + t_offset , t_on , t_off );
       off = false;
      }
     }
     if( off ) t_popup.DisplayOff();
    }
   }

   // internal drawing
   void DoCell( int x , int y , string text )
   {
    // Grows the grid first so the target index exists before the cell is stored.
    DoGrow( x , y );

    FontStyle fs = FontStyle.Regular;
    if( FontBold ) fs |= FontStyle.Bold;
    if( FontUnder ) fs |= FontStyle.Underline;
    if( FontItalic ) fs |= FontStyle.Italic;
    int cf = FindFont( FontName , FontSize , fs );
    // When the requested color equals the control's color, index -1 is stored, so the cell follows
    // later changes to BackColor or ForeColor.
    int cb = FindBrush( ColorOfBack , BackColor );
    int ct = FindBrush( ColorOfText , ForeColor );

    CellItem ci = new CellItem();
    ci.fnum = cf;
    ci.bnum_back = cb;
    ci.bnum_text = ct;
    ci.tstring = text;
    ci.DoSize( gtest , ((MyFont)flist[ cf ]).f );
    ci.x_align = x_align;
    ci.y_align = y_align;
    gcell[ x , y ] = ci;

    PixelTotal();
    ScrollResize();
    DisplayDraw();
   }
   /// <summary>
   /// Enlarges the grid only when x or y lies beyond it, keeping the current size in the other
   /// dimension. Passing 0 for one axis grows only the other.
   /// </summary>
   void DoGrow( int x , int y )
   {
    if( x > gsize.Width || y > gsize.Height )
    {
     Size ng = new Size( Math.Max( gsize.Width , x ) , Math.Max( gsize.Height , y ) );
     // The extra row and column hold the size header entries.
     object[ , ] nc = new object[ ng.Width + 1 , ng.Height + 1 ];
     int j , i;

     for( j = 0 ; j <= gsize.Height ; j++ )
     {
      for( i = 0 ; i <= gsize.Width ; i++ )
      {
       nc[ i , j ] = gcell[ i , j ];
      }
     }

     // Only new columns and rows get default sizes; existing sizes are copied unchanged.
     for( i = gsize.Width + 1 ; i <= ng.Width ; i++ )
     {
      nc[ i , 0 ] = x_cell;
     }

     for( j = gsize.Height + 1 ; j <= ng.Height ; j++ )
     {
      nc[ 0 , j ] = y_cell;
     }

     gsize = ng;
     gcell = nc;
    }
   }
   /// <summary>
   /// Linear search of the pool, appending a new font on a miss, so each distinct name, size and
   /// style is created once.
   /// </summary>
   int FindFont( string f_name , int f_size , FontStyle f_style )
   {
    int index = -1;

    int total = flist.Count;
    for( int i = 0 ; i < total ; i++ )
    {
     MyFont mf = (MyFont)flist[ i ];
     if( mf.Test( f_name , f_size , f_style ) )
     {
      index = i;
      break;
     }
    }
    if( index == -1 )
    {
     index = flist.Count;
     flist.Add( new MyFont( f_name , f_size , f_style ) );
    }

    return index;
   }
   /// <summary>
   /// Returns -1 without touching the pool when the color equals the known default.
   /// </summary>
   int FindBrush( Color c_brush , Color c_known )
   {
    int index = -1;

    if( c_brush != c_known )
    {
     int total = blist.Count;
     for( int i = 0 ; i < total ; i++ )
     {
      MyBrush mb = (MyBrush)blist[ i ];
      if( mb.Test( c_brush ) )
      {
       index = i;
       break;
      }
     }
     if( index == -1 )
     {
      index = blist.Count;
      blist.Add( new MyBrush( c_brush ) );
     }
    }

    return index;
   }
   /// <summary>
   /// The bar spans the client height minus the heading pixels, e.g. height 200 with hpel 32 gives
   /// a 168-pixel bar starting at y 32.
   /// </summary>
   void ScrollResize()
   {
    int cw = ClientSize.Width;
    int ch = ClientSize.Height;
    int vw = SystemInformation.VerticalScrollBarWidth;
    int vh = ch;

    // resize vscroll
    if( vh > hpel )
    {
     // When headings fill the whole height there is no body view, so the other branch hides the
     // bar.
     vh -= hpel;
     ScrollV.SetBounds( cw - vw , ch - vh , vw , vh );
     // needs Visible *true* to work after Enabled *false* !
     if( DesignMode ) ScrollV.Visible = true;
     ScrollResolve();
    }
    else
    {
     ScrollV.Visible = false;
     ScrollV.SetBounds( cw - vw , ch - vh , vw , vh );
    }
   }
   /// <summary>
   /// Scrolling is needed only when the body is taller than the bar. With Maximum bpel - 1 and
   /// LargeChange equal to the bar height, the top reachable Value is bpel - height, e.g. bpel 500
   /// and height 168 give 332, the same limit index is clamped to.
   /// </summary>
   void ScrollResolve()
   {
    int vnow;

    if( bpel > ScrollV.Size.Height )
    {
     vnow = bpel - ScrollV.Size.Height;
     if( index > vnow ) index = vnow;

     // Value must lie within Minimum..Maximum, so a growing range is widened before Value is set,
     // and a shrinking one sets the already clamped Value first.
     if( ScrollV.Maximum < bpel - 1 )
     {
      ScrollV.Minimum = 0;
      ScrollV.Maximum = bpel - 1;
      ScrollV.Value = index;
     }
     else
     {
      ScrollV.Value = index;
      ScrollV.Minimum = 0;
      ScrollV.Maximum = bpel - 1;
     }
     ScrollV.SmallChange = 16;
     ScrollV.LargeChange = ScrollV.Size.Height;

     // needs Visible *true* to work after Enabled *false* !
     if( DesignMode ) ScrollV.Enabled = true;
     else ScrollV.Visible = true;
    }
    else
    {
     // The body fits, so the offset returns to the top and the bar range collapses to zero.
     index = 0;
     if( DesignMode ) ScrollV.Enabled = false;
     else ScrollV.Visible = false;
     ScrollV.Value = 0;
     ScrollV.Minimum = 0;
     ScrollV.Maximum = 0;
    }
   }
   void DisplayDraw()
   {
    // Invalidate marks the area and Update paints it at once; in the other order Update would find
    // nothing to paint.
    if( !suspended ) { Invalidate( false ); Update(); } // ORDER IMPORTANT !
   }

   // internal coordinates
   void PixelTotal()
   {
    // Rows 1..hsize add to hpel and the rest to bpel, e.g. hsize 1 and three rows of 16 give hpel
    // 16 and bpel 32.
    hpel = 0;
    bpel = 0;
    for( int y = 0 ; y < gsize.Height ; y++ )
    {
     object po = gcell[ 0 , y + 1 ];
     if( y < hsize ) hpel += (int)po;
     else bpel += (int)po;
    }
   }

   // internal properties
   void DefFont()
   {
    FontName = "Arial";
    FontSize = 12;
    FontBold = false;
    FontUnder = false;
    FontItalic = false;
   }
   void DefColor()
   {
    ColorOfBack = BackColor;
    ColorOfText = ForeColor;
   }
   /// <summary>
   /// Leaves a 1x1 array holding only the [0,0] size entry.
   /// </summary>
   void EmptyGrid()
   {
    gsize = Size.Empty;
    gcell = new object[ gsize.Width + 1 , gsize.Height + 1 ];
    gcell[ 0 , 0 ] = 0;
   }

   /// <summary>
   /// Draws rows y_start..y_stop starting at pixel -i, so rows scrolled above the top land at
   /// negative y and are clipped.
   /// </summary>
   void DrawLedger( Graphics g , int y_start , int y_stop , int i , Brush b_known )
   {
    Point pt = new Point( 0 , 0 );
    Size sz = new Size( 0 , 0 );

    // draws back colors first
    // then the text second
    // prevents text being overlaid by a back color
    bool[] slist = { false , true };
    // The first pass fills backgrounds and the second draws text, so a neighbour's background
    // never covers text that spills across a cell border.
    foreach( bool loop in slist )
    {
     pt.Y = i * -1;
     for( int j = y_start ; j <= y_stop ; j++ )
     {
      sz.Height = (int)gcell[ 0 , j ];
      // Rows or columns of size 0 are skipped and add no offset, which hides them.
      if( sz.Height != 0 )
      {
       pt.X = 0;
       for( int k = 1 ; k <= gsize.Width ; k++ )
       {
        sz.Width = (int)gcell[ k , 0 ];
        if( sz.Width != 0 )
        {
         if( gcell[ k , j ] is CellItem )
         {
          CellItem ci = (CellItem)gcell[ k , j ];

          if( loop )
          {
           // text
           Brush b = b_known;
           if( ci.bnum_text != -1 )
           {
            MyBrush mb = (MyBrush)blist[ ci.bnum_text ];
            b = mb.b;
           }
           Font f = ((MyFont)flist[ ci.fnum ]).f;
           bool tshadow = false;
           if( track )
            if( j == y_track )
             if( k == x_track ) tshadow = true;
           ci.DoDraw( g , pt , sz , b , f , tshadow );
          }
          else
          {
           // back
           if( ci.bnum_back != -1 )
           {
            MyBrush mb = (MyBrush)blist[ ci.bnum_back ];
            Brush b = mb.b;
            // GDI+ needs Rectangle within Clip
            if( g.IsVisible( pt.X , pt.Y , sz.Width , sz.Height ) )
             g.FillRectangle( b , pt.X , pt.Y , sz.Width , sz.Height );
           }
          }
         }
        }
        // Advances for every column, including empty cells, so later columns keep their positions.
        pt.X += sz.Width;
       }
      }
      pt.Y += sz.Height;
     }
    }
   }

   // mouse tracking
   bool CellTest( int x_test , int y_test )
   {
    // The local track is the return flag and shadows the hot-tracking field.
    bool track = true;

    // An unchanged position returns false, so the callers skip ResolveTip.
    if( x_mouse == x_test && y_mouse == y_test )
    {
     track = false;
    }
    else
    {
     // save to prevent repetition via paranoid OS ;)
     x_mouse = x_test;
     y_mouse = y_test;

     int x_target = 0;
     int y_target = 0;

     // Only points below the headings are mapped; anything else targets cell 0,0.
     if( y_test > hpel )
     {
      // The decrement matches the one-pixel separator line Ledger_Paint draws below the headings,
      // and adding index converts to unscrolled body coordinates.
      y_test--;
      y_test += index;
      int run_pos = 0;
      for( int j = 1 ; j <= gsize.Height ; j++ )
      {
       int ch = (int)gcell[ 0 , j ];
       // A row can be hit only when it lies fully below the headings and fully within the
       // control's height after scrolling.
       if( ( run_pos - index >= hpel ) && ( run_pos - index + ch <= Height ) )
       {
        if( y_test >= run_pos && y_test < run_pos + ch )
        {
         y_target = j;
         run_pos = 0;
         for( int i = 1 ; i <= gsize.Width ; i++ )
         {
          int cw = (int)gcell[ i , 0 ];
          // run_pos is reused here as the running x position across columns.
          if( x_test >= run_pos && x_test < run_pos + cw )
          {
           x_target = i;
           break;
          }
          run_pos += cw;
         }
         break;
        }
       }
       run_pos += ch;
      }
     }

     // The result of CellTarget is ignored, so ResolveTip runs whenever the mouse position
     // changes.
     CellTarget( x_target , y_target );
    }

    return track;
   }
   /// <summary>
   /// Records the new target, rebuilds r_track in control pixels, repaints when hot tracking is on,
   /// and raises CellOver; returns false when the target is unchanged.
   /// </summary>
   bool CellTarget( int x_target , int y_target )
   {
    bool track = true;

    if( x_track == x_target && y_track == y_target )
    {
     track = false;
    }
    else
    {
     x_track = x_target;
     y_track = y_target;
     if( x_track > 0 && y_track > 0 )
     {
      r_track.X = 0;
      r_track.Y = 0;
      int i;
      // Summing from index 0 is harmless because gcell[0,0] holds 0.
      for( i = 0 ; i < x_track ; i++ ) r_track.X += (int)gcell[ i , 0 ];
      r_track.Width = (int)gcell[ i , 0 ];
      int j;
      for( j = 0 ; j < y_track ; j++ )
      {
       r_track.Y += (int)gcell[ 0 , j ];
       // The scroll offset is subtracted once when the sum passes the heading block, so body rows
       // are placed where they currently appear.
       if( j == hsize ) r_track.Y -= index;
      }
      r_track.Height = (int)gcell[ 0 , j ];
     }
     else
     {
      r_track = Rectangle.Empty;
     }
     if( this.track ) DisplayDraw();
     if( CellOver != null ) CellOver( x_track , y_track );
    }

    return track;
   }

   // event handlers
   private void Ledger_Paint( object sender , PaintEventArgs e )
   {
    // Each case renders into a bitmap and then copies it to the screen, which avoids flicker
    // together with the empty OnPaintBackground.
    int sw = ClientSize.Width;
    int sh = ClientSize.Height;
    Color cb = this.BackColor;
    Color ct = this.ForeColor;
    Brush b_back = new SolidBrush( cb );
    Brush b_text = new SolidBrush( ct );
    Graphics g;
    Bitmap bi;

    // Without headings, the whole client area is scrolled body.
    if( hpel == 0 )
    {
     bi = new Bitmap( sw , sh );
     g = Graphics.FromImage( bi );
     g.FillRectangle( b_back , 0 , 0 , sw , sh );
     DrawLedger( g , hsize + 1 , gsize.Height , index , b_text );
     g.Dispose();
     e.Graphics.DrawImage( bi , 0 , 0 );
     bi.Dispose();
    }
    // Headings that leave no body row (hpel + 1 would reach sh) are drawn alone.
    else if( hpel + 1 >= sh )
    {
     bi = new Bitmap( sw , sh );
     g = Graphics.FromImage( bi );
     g.FillRectangle( b_back , 0 , 0 , sw , sh );
     DrawLedger( g , 1 , hsize , 0 , b_text );
     g.Dispose();
     e.Graphics.DrawImage( bi , 0 , 0 );
     bi.Dispose();
    }
    else
    {
     // The body bitmap fills the height left below the headings and their one-pixel separator
     // line.
     int wb = sh - ( hpel + 1 );
     int wh = sw;
     Bitmap vb = new Bitmap( wh , wb );
     g = Graphics.FromImage( vb );
     g.FillRectangle( b_back , 0 , 0 , wh , wb );
     DrawLedger( g , hsize + 1 , gsize.Height , index , b_text );
     g.Dispose();
     int wu = hpel + 1;
     Bitmap vu = new Bitmap( wh , wu );
     g = Graphics.FromImage( vu );
     g.FillRectangle( b_back , 0 , 0 , wh , wu );
     DrawLedger( g , 1 , hsize , 0 , b_text );
     Color tc = ForeColor;
     Pen p = new Pen( tc );
     // The separator line is drawn in the last pixel row of the heading bitmap.
     g.DrawLine( p , 0 , wu - 1 , wh - 1 , wu - 1 );
     p.Dispose();
     g.Dispose();
     e.Graphics.DrawImage( vu , 0 , 0 );
     e.Graphics.DrawImage( vb , 0 , wu );
     vu.Dispose();
     vb.Dispose();
    }

    b_back.Dispose();
    b_text.Dispose();
   }

   /// <summary>
   /// The client height changes the bar height and the scroll limits, so the scroll bar is redone
   /// before repainting.
   /// </summary>
   private void Ledger_Resize( object sender , EventArgs e )
   {
    ScrollResize();
    DisplayDraw();
   }

   private void Ledger_MouseMove( object sender , MouseEventArgs e )
   {
    if( CellTest( e.X , e.Y ) ) ResolveTip();
   }

   private void Ledger_MouseDown( object sender , MouseEventArgs e )
   {
    if( !Focused ) Focus();
    if( CellTest( e.X , e.Y ) ) ResolveTip();

    // CellClick fires only over a body cell and passes the mouse position relative to that cell's
    // rectangle.
    if( x_track > 0 )
    if( y_track > 0 )
    if( CellClick != null ) CellClick( x_track , y_track , r_track , new Point( e.X - r_track.X , e.Y - r_track.Y ) , e.Button );
   }

   /// <summary>
   /// Clearing the target to 0,0 hides the tip and raises CellOver with zeros when a cell was being
   /// tracked.
   /// </summary>
   private void Ledger_MouseLeave( object sender , EventArgs e )
   {
    if( CellTarget( 0 , 0 ) ) ResolveTip();
   }
  
   /// <summary>
   /// A scroll moves the body, so it is repainted before Scrolled is raised.
   /// </summary>
   private void ScrollV_ValueChanged( object sender , EventArgs e )
   {
    index = ScrollV.Value;
    DisplayDraw();
    if( Scrolled != null ) Scrolled();
   }
  }
 }
