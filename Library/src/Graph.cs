/*
 * Builds a 3-D line, bar or dot chart as a Bitmap from named data series, column and row labels,
 * and appearance settings, and saves or loads all of it as a tagged binary file. Callers add
 * series with DataAdd, fill them with SetValue, and add labels by hand or through AutoColumn and
 * AutoRow; then Draw paints the backdrop and wallpaper onto a work bitmap, renders the base,
 * series and labels through a Draw3d object, makes the mask color transparent, and lays the title
 * and legend on top. The nested classes hold sub-settings whose Reset restores their defaults, and
 * Graph.Reset runs from both the constructor and FileIn, so a loaded file starts from the same
 * defaults. FileOut writes a header and one tagged record per item, and FileIn replays those
 * records through the public setters, so the same range checks apply to file data.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

//==========

using Library;

namespace Library
{
  /// <summary>
  /// Provides the means to display charts graphically.
  /// </summary>
  public class Graph
  {
    /// <summary>
    /// Initializes a new instance of the Graph class.
    /// </summary>
    public Graph ()
    {
      //-- Defaults --//
      this.l_column = new ArrayList () ;
      // These lists are created before Reset runs because Reset calls Clear on them and Reset on
      // the nested objects; a null here would throw inside the constructor.
      this.l_row    = new ArrayList () ;
      this.l_data   = new ArrayList () ;
      this.title    = new MyTitle () ;
      this.p_title  = PointF.Empty ;
      this.p_legend = PointF.Empty ;
      this.clip     = new MyClip () ;
      this.back     = new MyBack () ;
      this.paper    = new MyPaper () ;
      this.r_view   = PointF.Empty ;
      this.r_light  = PointF.Empty ;
      this.m_label  = 0 ;
      this.m_title  = 0 ;
      this.m_legend = 0 ;
      this.c_mask   = Color.Empty ;
      this.c_base   = Color.Empty ;
      this.c_label  = Color.Empty ;
      this.c_title  = Color.Empty ;
      this.c_legend = Color.Empty ;
      this.c_plate  = Color.Empty ;
      // This 24-pixel font is only used to measure label text for MyColumn and MyRow sizes and to
      // build the font handle given to Draw3d; the title and legend create their own fonts sized
      // from the image height.
      this.f_text   = new Font ("Arial" , 24 , GraphicsUnit.Pixel) ;
      this.describe = String.Empty ;
      // Reset overwrites most of the Empty and zero placeholders above with the real defaults,
      // such as the view angles, label modes, colors and the faded backdrop.
      this.Reset () ;
    }

    //==========
    // Structure for graph description.
    //==========
    protected class GraphHead : FileHead
    {
      // Constructor.
      public GraphHead () : base ("Graph" , 1 , 0) {}
    }

    //==========
    // Structure for title.
    //==========
    protected class MyTitle
    {
      // Constructor.
      public MyTitle () { this.Reset () ; }

      // Stored parameters.
      public String[] text ;
      /// <summary>
      /// Title line height as a fraction of the image height; TitleText clamps it to 0.05..0.2, and
      /// PaintTitle multiplies it by the image height to get each line's pixel height.
      /// </summary>
      public float    s_text ;

      // Methods.
      public void Reset ()
      {
        this.text   = new String[0] ;
        this.s_text = 0 ;
      }
    }
    
    //==========
    // Structure for virtual clipping.
    //==========
    protected class MyClip
    {
      // Constructor.
      public MyClip () { this.Reset () ; }

      // Stored parameters.
      public int mode ;
      /// <summary>
      /// With mode 1, Draw limits each series to the overlap of its own index range and
      /// index_min..index_max; mode 0 ignores both bounds.
      /// </summary>
      public int index_min ;
      public int index_max ;

      // Methods.
      public void Reset ()
      {
        this.mode      = 0 ;
        this.index_min = 0 ;
        this.index_max = 0 ;
      }
    }
    
    //==========
    // Structure for backdrop.
    //==========
    protected class MyBack
    {
      // Constructor.
      public MyBack () { this.Reset () ; }

      // Stored parameters.
      public int   mode ;
      /// <summary>
      /// Mode 0 paints nothing, mode 1 fills with c_from, and mode 2 fades from c_from at the top
      /// to c_to at the bottom; c_to is unused in mode 1.
      /// </summary>
      public Color c_from ;
      public Color c_to ;

      // Methods.
      public void Reset ()
      {
        this.mode   = 0 ;
        this.c_from = Color.Black ;
        this.c_to   = Color.Black ;
      }
      /// <summary>
      /// Sizes come from the Graphics' visible clip bounds, so on the work bitmap from Draw the
      /// backdrop covers the whole image.
      /// </summary>
      public void Paint (Graphics g_draw)
      {
        int xsize ;
        int ysize ;
        int n ;
        Color c_draw ;

        // Mode 0 returns before measuring anything, leaving the canvas as it was.
        if (this.mode == 0) return ;

        //-- Creation --//
        xsize = Convert.ToInt32 (g_draw.VisibleClipBounds.Width) ;
        ysize = Convert.ToInt32 (g_draw.VisibleClipBounds.Height) ;

        //-- Drawing --//
        switch (this.mode)
        {
          // Solid color.
          case 1 :
            g_draw.FillRectangle (new SolidBrush (this.c_from) , 0 , 0 , xsize , ysize) ;
            break ;

          // Graded color.
          case 2 :
            // The fade uses 48 horizontal bands: the first 2 use c_from, the next 44 step through
            // the fade, and the last 2 use c_to, so both ends show a solid strip of the end
            // colors.
            int    n_rows = 48 ;
            int    n_bord = 2 ;
            int    n_fade = n_rows - n_bord * 2 ;
            int    dif_r  = this.c_to.R - this.c_from.R ;
            int    dif_g  = this.c_to.G - this.c_from.G ;
            int    dif_b  = this.c_to.B - this.c_from.B ;
             
            for (n = 0 ; n < n_rows ; n++)
            {
              c_draw = Color.Empty ;
              if (n < n_bord) c_draw = this.c_from ;
              else
              {
                int p = n - n_bord ;

                if (p < n_fade)
                {
                  // Integer interpolation per channel; for example, fading R from 0 to 48 at p =
                  // 22 gives 0 + 48 * 22 / 44 = 24. The three-argument FromArgb yields a fully
                  // opaque color.
                  c_draw = Color.FromArgb (this.c_from.R + dif_r * p / n_fade , this.c_from.G + dif_g * p / n_fade , this.c_from.B + dif_b * p / n_fade) ;
                }
                else
                {
                  c_draw = this.c_to ;
                }
              }

              // Band n starts at ysize * n / 48 and is one pixel taller than ysize / 48, so
              // integer rounding never leaves gaps; with ysize 600, band 1 starts at 12 and is 13
              // pixels tall.
              g_draw.FillRectangle (new SolidBrush (c_draw) , 0 , ysize * n / n_rows , xsize , ysize / n_rows + 1) ;
            }
            break ;
        }
      }
    }
    
    //==========
    // Structure for wallpaper.
    //==========
    protected class MyPaper
    {
      // Constructor.
      public MyPaper () { this.Reset () ; }

      // Stored parameters.
      public int     mode ;
      /// <summary>
      /// Mode 1 draws the image once centered, mode 2 tiles it from the top-left corner, and mode 3
      /// stretches it over the canvas; Paint returns early when no image is set.
      /// </summary>
      public Bitmap  b_paper ;

      // Methods.
      public void Reset ()
      {
        this.mode    = 0 ;
        this.b_paper = null ;
      }

      public void Paint (Graphics g_draw)
      {
        int xsize ;
        int ysize ;
        int x , y ;

        if (this.mode == 0) return ;
        if (this.b_paper == null) return ;

        //-- Creation --//
        xsize = Convert.ToInt32 (g_draw.VisibleClipBounds.Width) ;
        ysize = Convert.ToInt32 (g_draw.VisibleClipBounds.Height) ;

        //-- Drawing --//
        switch (this.mode)
        {
          // Mosaic.
          case 1 :
            // When the image is larger than the canvas these offsets go negative, so the image is
            // cropped evenly on both sides.
            x = (xsize - this.b_paper.Width) / 2 ;
            y = (ysize - this.b_paper.Height) / 2 ;
            g_draw.DrawImage (this.b_paper , x , y) ;
            break ;

          // Repeat.
          case 2 :
            x = 0 ;
            y = 0 ;
            // Tiles fill each row left to right; once x reaches the right edge it returns to 0 and
            // y moves down one image height, stopping when y passes the bottom edge. At least one
            // tile is always drawn.
            do
            {
              g_draw.DrawImage (this.b_paper , x , y) ;
              x += this.b_paper.Width ;
              if (x >= xsize)
              {
                x  = 0 ;
                y += this.b_paper.Height ;
              }
            }
            while (y < ysize) ;
            break ;

          // Stretch.
          case 3 :
            g_draw.DrawImage (this.b_paper , 0 , 0 , xsize , ysize) ;
            break ;
        }
      }
    }
    
    //==========
    // Structure for column.
    //==========
    protected class MyColumn
    {
      // Constructor.
      public MyColumn ()
      {
        // index is the data index this column shows and is passed to MyData.Get in Draw; s_text is
        // the measured pixel size used to center the label and to skip labels that would overlap.
        this.index  = 0 ;
        this.text   = String.Empty ;
        this.s_text = Size.Empty ;
      }

      // Stored parameters.
      public int    index ;
      public String text ;
      public Size   s_text ;
    }

    //==========
    // Structure for rows.
    //==========
    protected class MyRow
    {
      // Constructor.
      public MyRow ()
      {
        // Unlike a column, a row's index is a double, a value on the vertical scale, which Draw
        // scales by data_max to place the grid line and label.
        this.index  = 0 ;
        this.text   = String.Empty ;
        this.s_text = Size.Empty ;
      }

      // Stored parameters.
      public double index ;
      public String text ;
      public Size   s_text ;
    }
    
    //==========
    // Structure for data.
    //==========
    protected class MyData
    {
      // Constructor.
      public MyData (int index_min , int index_max)
      {
        // One series stored as a contiguous array covering index_min..index_max inclusive;
        // reversed bounds are swapped, so (3, 1) becomes 1..3 with three slots.
        int n ;

        if (index_min > index_max)
        {
          n = index_min ;
          index_min = index_max ;
          index_max = n ;
        }
        this.index_min = index_min ;
        this.index_max = index_max ;
        // The array length is the inclusive span, so a series whose bounds are equal still holds
        // one value.
        this.data = new double[index_max - index_min + 1] ;
        for (n = index_min ; n <= index_max ; n++)
        {
          this.data[n - index_min] = 0 ;
        }
        this.c_draw = Color.Black ;
        // type stays 0 until DataAdd sets it to 1 (line), 2 (bar) or 3 (dot); Draw's switch draws
        // nothing for 0.
        this.type = 0 ;
      }

      // Stored parameters.
      public String  ID ;
      /// <summary>
      /// ID is matched case-insensitively by DataAdd, GetValue and SetValue, and it is also the
      /// text shown in the legend.
      /// </summary>
      public int     index_min ;
      public int     index_max ;
      public double[] data ;
      public Color   c_draw ;
      public int     type ;

      // Methods.
      public double Get (int i)
      {
        // Translates a series index into an array offset by subtracting index_min; for a range
        // 5..9, Get(7) reads data[2], and any index outside the range throws instead of reading
        // past the array.
        double d = 0 ;

        if ((i < this.index_min) || (i > this.index_max))
        {
          throw new Exception ("Library.Graph - Invalid index") ;
        }
        d = this.data[i - this.index_min] ;
        return d ;
      }
      public void Set (int i , double d)
      {
        // Applies the same range check and offset as Get, so a value can only be stored inside the
        // range fixed when the series was created.
        if ((i < this.index_min) || (i > this.index_max))
        {
          throw new Exception ("Library.Graph - Invalid index") ;
        }
        this.data[i - this.index_min] = d ;
      }
    }

    //==========
    // Variables.
    //==========
    // Items for chart.
    private ArrayList l_column ;
    /// <summary>
    /// l_column and l_row stay sorted by ascending index because ColumnAdd and RowAdd insert in
    /// order and AutoColumn and AutoRow append ascending values; DataMaximum relies on this by
    /// taking the first and last entries. l_data keeps insertion order, which sets each series'
    /// depth in Draw and its place in the legend.
    /// </summary>
    private ArrayList l_row ;
    private ArrayList l_data ;
    private MyTitle title ;
    private PointF p_title ;
    private PointF p_legend ;
    private MyClip clip ;
    private MyBack back ;
    private MyPaper paper ;

    // Items for appearance
    private PointF r_view ;
    /// <summary>
    /// r_view and r_light hold angles in degrees: X is clamped to ±25 for the view and ±45 for the
    /// light, and Y to 0..20 for the view and -75..-25 for the light.
    /// </summary>
    private PointF r_light ;
    /// <summary>
    /// The label mode is 0 for no labels, while 1 and 2 choose which sides carry the row lines and
    /// labels; the title and legend modes are 0 for none, 1 for text only and 2 for text on a
    /// plate.
    /// </summary>
    private int m_label ;
    private int m_title ;
    private int m_legend ;
    /// <summary>
    /// c_mask is passed to Draw3d as its background and later made transparent in the rendered
    /// image, so any chart part drawn in exactly this color becomes see-through as well.
    /// </summary>
    private Color c_mask ;
    private Color c_base ;
    private Color c_label ;
    private Color c_title ;
    private Color c_legend ;
    /// <summary>
    /// c_plate fills the box behind the title and legend in mode 2; a pure black plate also drops
    /// the black shadow and outline.
    /// </summary>
    private Color c_plate ;
    private Font f_text ;

    // Description.
    private String describe ;

    //==========
    // Properties.
    //==========
    public float ViewX
    {
      // The getter returns the stored angle; the setter clamps, so 40 becomes 25 and -40 becomes
      // -25.
      get {return this.r_view.X ;}
      set
      {
        float x = value ;

        if (x < -25) x = -25 ;
        if (x > +25) x = +25 ;
        this.r_view.X = x ;
      }
    }
    public float ViewY
    {
      get {return this.r_view.Y ;}
      set
      {
        float x = value ;

        // View tilt is kept between 0 and 20 degrees, so a negative input becomes 0.
        if (x <   0) x =  0 ;
        if (x > +20) x = 20 ;
        this.r_view.Y = x ;
      }
    }

    public float LightX
    {
      get {return this.r_light.X ;}
      set
      {
        float x = value ;

        // Light yaw is kept between -45 and 45 degrees.
        if (x < -45) x = -45 ;
        if (x > +45) x = +45 ;
        this.r_light.X = x ;
      }
    }
    public float LightY
    {
      get {return this.r_light.Y ;}
      set
      {
        float x = value ;

        // Light tilt is kept between -75 and -25 degrees, so it can never reach zero or a positive
        // value; for example -10 becomes -25.
        if (x < -75) x = -75 ;
        if (x > -25) x = -25 ;
        this.r_light.Y = x ;
      }
    }

    public int ModeLabel
    {
      get {return this.m_label ;}
      set
      {
        int n = value ;

        // Only 0, 1 and 2 pass; any other value throws before the field is assigned, so the old
        // mode stays.
        switch (n)
        {
          case 0 :
          case 1 :
          case 2 :
            break ;

          default :
            throw new Exception ("Library.Graph - Invalid \"ModeLabel\"") ;
          }

        this.m_label = n ;
      }
    }
    
    public int ModeTitle
    {
      get {return this.m_title ;}
      set
      {
        int n = value ;

        switch (n)
        {
          case 0 :
          case 1 :
          case 2 :
            break ;

          default :
            throw new Exception ("Library.Graph - Invalid \"ModeTitle\"") ;
          }

        this.m_title = n ;
      }
    }

    public int ModeLegend
    {
      get {return this.m_legend ;}
      set
      {
        int n = value ;

        switch (n)
        {
          case 0 :
          case 1 :
          case 2 :
            break ;

          default :
            throw new Exception ("Library.Graph - Invalid \"ModeLegend\"") ;
        }

        this.m_legend = n ;
      }
    }

    /// <summary>
    /// The color properties apply no checks and take effect on the next Draw; FileOut stores them
    /// as ARGB, so alpha round-trips too.
    /// </summary>
    public Color ColorOfMask
    {
      get {return this.c_mask ;}
      set {this.c_mask = value ;}
    }
    public Color ColorOfBase
    {
      get {return this.c_base ;}
      set {this.c_base = value ;}
    }

    public Color ColorOfLabel
    {
      get {return this.c_label ;}
      set {this.c_label = value ;}
    }

    public Color ColorOfTitle
    {
      get {return this.c_title ;}
      set {this.c_title = value ;}
    }

    public Color ColorOfLegend
    {
      get {return this.c_legend ;}
      set {this.c_legend = value ;}
    }

    public Color ColorOfPlate
    {
      get {return this.c_plate ;}
      set {this.c_plate = value ;}
    }

    public float TitleX
    {
      get {return this.p_title.X ;}
      set
      {
        float x = value ;

        // Title position is a fraction of the image size, clamped to 0..1; PaintTitle centers the
        // title block on width * X and height * Y, so 0.5 centers it horizontally.
        if (x < 0) x = 0 ;
        if (x > 1) x = 1 ;

        this.p_title.X = x ;
      }
    }

    public float TitleY
    {
      get {return this.p_title.Y ;}
      set
      {
        float x = value ;

        if (x < 0) x = 0 ;
        if (x > 1) x = 1 ;

        this.p_title.Y = x ;
      }
    }

    public float LegendX
    {
      get {return this.p_legend.X ;}
      set
      {
        float x = value ;

        if (x < 0) x = 0 ;
        if (x > 1) x = 1 ;

        this.p_legend.X = x ;
      }
    }

    public float LegendY
    {
      get {return this.p_legend.Y ;}
      set
      {
        float x = value ;

        if (x < 0) x = 0 ;
        if (x > 1) x = 1 ;

        this.p_legend.Y = x ;
      }
    }

    public String Layout
    {
      get
      {
        // Builds four groups separated by '|', each a name and two numbers in parentheses; the
        // angles are formatted with one decimal and the positions with two, in the form the setter
        // parses back.
        String s = String.Empty ;

        //-- Entry into string --//
        s = s + "View("   + TextForm.SetReal (this.r_view.X , 1) + "," + TextForm.SetReal (this.r_view.Y , 1) + ")" ;
        s = s + "|Light(" + TextForm.SetReal (this.r_light.X , 1) + "," + TextForm.SetReal (this.r_light.Y , 1) + ")" ;
        s = s + "|Title(" + TextForm.SetReal (this.p_title.X , 2) + "," + TextForm.SetReal (this.p_title.Y , 2) + ")" ;
        s = s + "|Legend(" + TextForm.SetReal (this.p_legend.X , 2) + "," + TextForm.SetReal (this.p_legend.Y , 2) + ")" ;
        return s ;
      }
      set
      {
        // The setter parses the text as a state machine over words from TextParse: state 0 takes a
        // name, 1 a '(', 2 the first number, 3 a ',', 4 the second number, 5 a ')' that applies
        // the pair, and 6 a '|' before the next group.
        TextParse tp = new TextParse () ;

        tp.FileText (value) ;
        try
        {
          // Each pair is applied as soon as its ')' is read, so if a later group fails, the groups
          // before it are already set when the exception is thrown.
          int    mode = 0 ;
          String cname = String.Empty ;
          float  vx = 0 ;
          float  vy = 0 ;

          while (! tp.EndOfFile)
          {
            TextParseWord tpw = tp.NextWord () ;

            switch (mode)
            {
              // Separator.
              case 0 :
                // A word that ends a line is rejected in states 0 through 4, so a group can't be
                // split across lines; states 5 and 6 don't check, so a line may end after ')' or
                // '|'.
                if (tp.EndOfLine) throw new Exception ("Unexpected end-of-line") ;
                // The name is trimmed and upper-cased, so "view", " View " and "VIEW" are all
                // accepted; unknown names are only rejected once the '(' has been read.
                cname = tpw.text.Trim ().ToUpper () ;
                mode = 1 ;
                break ;

              // '('.
              case 1 :
                if (String.Compare (tpw.text , "(" , true) != 0) throw new Exception ("Expected a parenthesis '('") ;

                switch (cname)
                {
                  case "VIEW" :
                  case "LIGHT" :
                  case "TITLE" :
                  case "LEGEND" :
                    break ;

                  default :
                    throw new Exception ("Unknown parameter \"" + cname + "\"") ;
                }

                mode = 2 ;
                if (tp.EndOfLine) throw new Exception ("Unexpected end-of-line") ;
                break ;

              // First data.
              case 2 :
                if (tp.EndOfLine) throw new Exception ("Unexpected end-of-line") ;
                try
                {
                  // Convert.ToSingle without a format provider uses the current culture, so the
                  // decimal separator has to match the culture in use.
                  vx = System.Convert.ToSingle (tpw.text) ;
                }
                catch
                {
                  throw new Exception ("Expected a value - cannot convert \"" + tpw.text + "\"") ;
                }
                mode = 3 ;
                break ;

              // ','.
              case 3 :
                // Punctuation is compared with a case-insensitive String.Compare; for single
                // symbols this is simply an equality test.
                if (String.Compare (tpw.text , "," , true) == 0)
                {
                  mode = 4 ;
                  if (tp.EndOfLine) throw new Exception ("Unexpected end-of-line") ;
                }
                else throw new Exception ("Expected a comma ','") ;
                break ;

              // Second data.
              case 4 :
                if (tp.EndOfLine) throw new Exception ("Unexpected end-of-line") ;
                try
                {
                  vy = System.Convert.ToSingle (tpw.text) ;
                }
                catch
                {
                  throw new Exception ("Expected a value - cannot convert \"" + tpw.text + "\"") ;
                }
                mode = 5 ;
                break ;

              // ')'.
              case 5 :
                // The values go through the public properties, so out-of-range numbers are clamped
                // rather than rejected; for example View(99,5) sets ViewX to 25.
                if (String.Compare (tpw.text , ")" , true) == 0)
                {
                  switch (cname)
                  {
                    case "VIEW" :
                      this.ViewX = vx ;
                      this.ViewY = vy ;
                      break ;

                    case "LIGHT" :
                      this.LightX = vx ;
                      this.LightY = vy ;
                      break ;

                    case "TITLE" :
                      this.TitleX = vx ;
                      this.TitleY = vy ;
                      break ;

                    case "LEGEND" :
                      this.LegendX = vx ;
                      this.LegendY = vy ;
                      break ;
                  }

                  mode = 6 ;
                }
                else throw new Exception ("Expected a parenthesis ')'") ;
                break ;

              // Separator.
              case 6 :
                // After a completed group only '|' is accepted; text that ends right after a ')'
                // leaves the loop normally.
                if (String.Compare (tpw.text , "|" , true) == 0) mode = 0 ;
                else throw new Exception ("Expected a delimeter '|'") ;
                break ;
            }
          }
        }
        catch (Exception ex)
        {
          // Every error, including ones raised by the setters, is rewrapped with the parser's
          // cursor index and its data so the failing spot can be found.
          throw new Exception ("Library.Graph - Invalid \"Layout\" {" + ex.Message + " at index " + tp.TheCursor.index + " \"" + tp.TheData + "\"}") ;
        }
      }
    }

    public String Description
    {
      get{ return this.describe ;}
      set{ this.describe = value ;}
    }

    //==========
    // Initialization.
    //==========
    // Initialize.
    public void Reset ()
    {
      //-- Items for chart --//
      this.l_column.Clear () ;
      this.l_row.Clear () ;
      this.l_data.Clear () ;
      this.title.Reset () ;
      // The default title sits centered horizontally at 10% of the height, and the legend sits at
      // 85% of the width at the same height.
      this.p_title.X = 0.5f ;
      this.p_title.Y = 0.1f ;
      this.p_legend.X = 0.85f ;
      this.p_legend.Y = 0.1f ;
      this.clip.Reset () ;

      this.back.Reset () ;
      // The default backdrop is a fade from black at the top to dark blue at the bottom, set after
      // back.Reset so those two colors replace Reset's black and black.
      this.back.mode = 2 ;
      this.back.c_from = Color.FromArgb ( 0 , 0 , 0) ;
      this.back.c_to = Color.FromArgb (48 , 48 , 128) ;
      this.paper.Reset () ;

      //-- Items for appearance --//
      this.r_view.X = -18 ;
      // The default view (-18, 12) and light (-45, -60) both lie inside the clamp ranges of their
      // properties.
      this.r_view.Y =  12 ;
      this.r_light.X = -45 ;
      this.r_light.Y = -60 ;

      // All three modes default to 1: row labels follow the view side, and the title and legend
      // are drawn without a plate.
      this.m_label  = 1 ;
      this.m_title  = 1 ;
      this.m_legend = 1 ;

      // The default mask is black, so black-rendered chart parts would also turn transparent over
      // the backdrop.
      this.c_mask   = Color.FromArgb (  0 ,   0 ,   0) ;

      this.c_base   =  Color.FromArgb (128 , 255 , 128) ;
      this.c_label  =  Color.FromArgb (255 , 255 , 255) ;
      this.c_title  =  Color.FromArgb (255 , 255 , 255) ;
      this.c_legend =  Color.FromArgb (255 , 255 , 255) ;
      this.c_plate =   Color.FromArgb (128 , 128 , 128) ;

      //-- Other items --//
      this.describe = String.Empty ;
    }

    // Clear the column labels.
    public void ColumnClear ()
    {
      this.l_column.Clear () ;
    }

    // Add a column label.
    public void ColumnAdd (int index , String text)
    {
      int      n ;
      int      m ;
      bool     same ;
      MyColumn mc ;

      // Negative indices are refused; the loop then walks the sorted list until it meets an equal
      // index (a duplicate) or the first larger one, leaving n as the insertion point.
      if (index < 0)
      {
        throw new Exception ("Library.Graph - Invalid index") ;
      }

      same = false ;
      m = this.l_column.Count ;
      for (n = 0 ; n < m ; n++)
      {
        mc = (MyColumn) this.l_column[n] ;
        if (mc.index == index)
        {
          same = true ;
          break ;
        }
        // For columns 1, 3, 5, adding 4 stops at n = 2 and inserts before 5; adding 7 runs to n =
        // 3 and appends.
        if (mc.index > index) break ;
      }

      if (same)
      {
        throw new Exception ("Library.Graph - Duplicate index") ;
      }

      // The label is measured once here with f_text, so Draw can center it under its column
      // without measuring again.
      mc = new MyColumn () ;
      mc.index = index ;
      mc.text = text ;
      mc.s_text = this.TextSize (text , this.f_text) ;
      this.l_column.Insert (n , mc) ;
    }

    // Clear the row labels.
    public void RowClear ()
    {
      this.l_row.Clear () ;
    }

    // Add a row label.
    public void RowAdd (double index , String text)
    {
      int    n ;
      int    m ;
      bool   same ;
      MyRow  mr ;

      // Same sorted-insert scheme as ColumnAdd, but index is a double and duplicates are detected
      // by exact equality, so 10 and 10.0000001 count as different rows.
      if (index < 0)
      {
        throw new Exception ("Library.Graph - Invalid index") ;
      }

      same = false ;
      m = this.l_row.Count ;
      // When no existing index is larger, the loop ends with n equal to Count and the row is
      // appended.
      for (n = 0 ; n < m ; n++)
      {
        mr = (MyRow) this.l_row[n] ;
        if (mr.index == index)
        {
          same = true ;
          break ;
        }
        if (mr.index > index) break ;
      }

      if (same)
      {
        throw new Exception ("Library.Graph - Duplicate index") ;
      }

      mr = new MyRow () ;
      mr.index = index ;
      mr.text = text ;
      mr.s_text = this.TextSize (text , this.f_text) ;
      this.l_row.Insert (n , mr) ;
    }

    // Clear data.
    public void DataClear ()
    {
      this.l_data.Clear () ;
    }

    // Add data.
    public void DataAdd (String ID , int index_min , int index_max , Color c_draw , int type)
    {
      bool    found ;
      int     n , m ;
      MyData  md ;

      // Only types 1 (line), 2 (bar) and 3 (dot) are accepted; any other value throws before the
      // list is searched.
      switch (type)
      {
        case 1 :
        case 2 :
        case 3 :
          //-- Check duplicate --//
          found = false ;
          // IDs are compared ignoring case, so "Sales" and "SALES" collide and the second one
          // throws.
          m = this.l_data.Count ;
          for (n = 0 ; n < m ; n++)
          {
            md = (MyData)this.l_data[n] ; 
            if (String.Compare (md.ID , ID , true) == 0)
            {
              found = true ;
              break ;
            }
          }

          //-- Entry --//
          if (found)
          {
            throw new Exception ("Library.Graph - Duplicate ID") ;
          }

          //-- Create data --//
          md = new MyData (index_min , index_max) ;
          // MyData swaps reversed bounds, and every value starts at 0 until SetValue changes it.
          md.ID = ID ;
          md.c_draw = c_draw ;
          md.type = type ;
          // Appending fixes the series' order: the first series is drawn frontmost in Draw and
          // listed first in the legend.
          this.l_data.Add (md) ;
          break ;

        default :
          throw new Exception ("Library.Graph - Invalid value") ;
      }
    }
    public double GetValue (String ID , int index)
    {
      int    n , m ;
      MyData md ;
      double d = 0 ;
      bool abort = true ;

      // Linear search by case-insensitive ID; an unknown ID throws "Invalid ID", and a known ID
      // with an out-of-range index throws from MyData.Get.
      m = this.l_data.Count ;
      for (n = 0 ; n < m ; n++)
      {
        md = (MyData)this.l_data[n] ; 
        if (String.Compare (md.ID , ID , true) == 0)
        {
          d = md.Get (index) ;
          abort = false ;
          break ;
        }
      }

      //-- Abort --//
      if (abort)
      {
        throw new Exception ("Library.Graph - Invalid ID") ;
      }
      return d ;
    }

    public void SetValue (String ID , int index , double data)
    {
      bool abort = true ;
      int n , m ;
      MyData md ;

      // Same lookup as GetValue; the value is stored through MyData.Set, which enforces the
      // series' range.
      m = this.l_data.Count ;
      for (n = 0 ; n < m ; n++)
      {
        md = (MyData)this.l_data[n] ; 
        if (String.Compare (md.ID , ID , true) == 0)
        {
          md.Set (index , data) ;
          abort = false ;
          break ;
        }
      }

      //-- Abort --//
      if (abort)
      {
        throw new Exception ("Library.Graph - Invalid ID") ;
      }
    }

    // Fill the column values with data values.
    public void AutoColumn ()
    {
      int    n , m ;
      int    i ;
      // Candidate label steps are tried in order until one gives at most 15 labels; the trailing 0
      // is a sentinel that stops the search.
      int[]  divide = {1,2,5,10,20,50,100,0} ;
      int    ddim = 15 ;
      int[]  data = new int[ddim] ;
      int    dcount = 0 ;

      // Existing columns are dropped first, so with no series the method leaves the column list
      // empty.
      this.ColumnClear () ;

      //-- Column range --//
      int i_min = 0 ;
      int i_max = 0 ;
      MyData md ;

      //-- Get minimum and maximum index --//
      i = this.l_data.Count ;
      // The label span is the union of all series ranges: the smallest index_min and the largest
      // index_max.
      if (i != 0)
      {
        for (m = 0 ; m < i ; m++)
        {
          md = (MyData) this.l_data[m] ;
          if (m == 0)
          {
            i_min = md.index_min ;
            i_max = md.index_max ;
          }
          else
          {
            if (i_min > md.index_min) i_min = md.index_min ;
            if (i_max < md.index_max) i_max = md.index_max ;
          }
        }

        //-- Check row limit --//
        for (n = 0 ; ; n++)
        {
          // When every step gives more than 15 labels, only the two ends, i_min and i_max, are
          // labelled.
          if (divide[n] == 0)
          {
            //-- Simple range --//
            data[0] = i_min ;
            data[1] = i_max ;
            dcount = 2 ;
            break ;
          }

          //-- Calculation --//
          bool done = false ;
          dcount = 0 ;
          for (i = i_min ; i <= i_max ; i++)
          {
            // A label goes on each multiple of the step plus both ends of the span, whether or not
            // they are multiples.
            if
            (
              (i == i_min) ||
              (i == i_max) ||
              (i % divide[n] == 0)
            )
            {
              // When the last index lies less than half a step past the previous label, that label
              // is replaced by the end; for 0..21 with step 5, 20 is dropped and 21 takes its
              // place.
              if ((i == i_max) && (dcount != 0) && ((i - data[dcount - 1]) < (divide[n] >> 1))) dcount-- ;

              // Reaching 15 labels before the span ends marks this step as too fine; for 0..21,
              // step 1 fails here and step 2 gives 0, 2, ... 20, 21, which is 12 labels.
              if (dcount == ddim)
              {
                done = true ;
                break ;
              }
              data[dcount] = i ;
              dcount++ ;
            }
          }

          //-- Check --//
          if (! done) break ;
        }

        //-- Entry --//
        for (n = 0; n < dcount; n++)
        {
          MyColumn mc = new MyColumn () ;
          mc.index = data[n] ;
          // Columns are appended directly rather than through ColumnAdd, so the negative-index
          // check there is not applied; the values are already ascending.
          mc.text = TextForm.SetInteger (data[n]) ;
          mc.s_text = this.TextSize (mc.text , this.f_text) ;
          this.l_column.Add (mc) ;
        }
      }
    }

    // Fill the row values with data values.
    public void AutoRow ()
    {
      int    n , m ;
      int    i ;
      // Scale steps grow roughly by 1-2.5-5 factors; the first step whose ticks from 0 reach past
      // 110% of the maximum within 10 ticks wins, and 0 is the end sentinel.
      double[] divide = {1,5,10,50,100,250,500,1000,2500,5000,10000,25000,50000,100000,250000,500000,1000000,2500000,5000000,10000000,0} ;
      int     ddim = 10 ;
      double[] data = new double[ddim] ;
      int      dcount = 0 ;

      this.RowClear () ;

      //-- Row range --//
      double d_min = 0 ;
      double d_max = 0 ;
      MyData md ;
      double v ;

      //-- Get minimum and maximum --//
      i = this.l_data.Count ;
      if (i != 0)
      {
        for (m = 0 ; m < i ; m++)
        {
          md = (MyData) this.l_data[m] ;
          for (n = md.index_min; n <= md.index_max; n++)
          {
            // Negative values count as 0, so the scale always starts at 0 and d_max is never
            // negative.
            v = System.Math.Max (0 , md.Get (n)) ;
            if (d_max < v) d_max = v ;
          }
        }

        //-- Check row limit --//
        double dd_max = d_max * 1.10f ;

        // Ticks run from 0 in steps up to the first one above d_max * 1.1; for a maximum of 37
        // (limit 40.7), step 1 overflows 10 ticks and step 5 gives 0, 5, ... 40, which is 9 ticks.
        for (n = 0 ; ; n++)
        {
          // If no step fits, only 0 and the raw maximum are labelled.
          if (divide[n] == 0)
          {
            //-- Simple range --//
            data[0] = 0 ;
            data[1] = d_max ;
            dcount = 2 ;
            break ;
          }

          //-- Calculation --//
          bool done = false ;
          dcount = 0 ;
          double dn = 0 ;
          // The first tick is always 0, so when every value is 0 the loop stops after one tick and
          // the scale has a single 0 label.
          while (true)
          {
            if (dcount == ddim)
            {
              done = true ;
              break ;
            }
            data[dcount] = dn ;
            dcount++ ;
            dn += divide[n] ;
            if (dn > dd_max) break ;
          }

          //-- Check --//
          if (! done) break ;
        }

        //-- Entry --//
        for (n = 0; n < dcount; n++)
        {
          MyRow mr = new MyRow () ;
          mr.index = data[n] ;
          mr.text = TextForm.SetReal (data[n] , 0) ;
          mr.s_text = this.TextSize (mr.text , this.f_text) ;
          this.l_row.Add (mr) ;
        }
      }
    }

    // Set backdrop color.
    public void BackdropSolid (Color c_back)
    {
      // Reset first returns c_to to black, so a solid backdrop never keeps an old fade color.
      this.back.Reset () ;
      this.back.mode = 1 ;
      this.back.c_from = c_back ;
    }

    public void BackdropFade (Color c_from , Color c_to)
    {
      // Mode 2 paints c_from at the top fading to c_to at the bottom, using the banding in
      // MyBack.Paint.
      this.back.Reset () ;
      this.back.mode = 2 ;
      this.back.c_from = c_from ;
      this.back.c_to = c_to ;
    }

    // Turn off wallpaper.
    public void WallpaperOff ()
    {
      this.paper.Reset () ;
    }

    // Turn on wallpaper (from a file).
    public void WallpaperOn (int mode , String fname)
    {
      // The file must exist before Picture.SafeLoad is called; otherwise this throws naming the
      // path.
      if (File.Exists (fname))
      {
        Bitmap b = Picture.SafeLoad (fname) ;
        this.WallpaperOn (mode , b) ;
      }
      else
      {
        throw new Exception ("Library.Graph - Image file \"" + fname + "\" not found") ;
      }
    }

    // Turn on wallpaper (from a bitmap).
    public void WallpaperOn (int mode , Bitmap b_paper)
    {
      // Reset runs before the mode check, so an invalid mode throws with the wallpaper already off
      // rather than keeping the previous one.
      this.paper.Reset () ;

      switch (mode)
      {
        case 1 :
        case 2 :
        case 3 :
          this.paper.mode = mode ;
          this.paper.b_paper = b_paper ;
          break ;

        default :
          throw new Exception ("Library.Graph - Invalid value") ;
      }
    }

    // Turn off virtual clipping.
    public void ClippingOff ()
    {
      this.clip.Reset () ;
    }

    // Turn on virtual clipping.
    public void ClippingOn (int index_min , int index_max)
    {
      // The bounds are stored as given, without swapping; Draw intersects them with each series'
      // range using Max and Min.
      this.clip.Reset () ;
      this.clip.mode = 1 ;
      this.clip.index_min = index_min ;
      this.clip.index_max = index_max ;
    }

    public void TitleText (String[] text , float s_text)
    {
      this.title.Reset () ;
      // The lines are copied into a new array, so later changes to the caller's array don't affect
      // the title; a null array gives no lines, and PaintTitle then draws nothing.
      if (text == null)
      {
        this.title.text = new String[0] ;
      }
      else
      {
        int n = text.Length ;
        this.title.text = new String[n] ;
        for (int i = 0 ; i < n ; i++) this.title.text[i] = text[i] ;
      }
      // Line height is clamped to 5%..20% of the image height; for example 0.5 becomes 0.2.
      if (s_text < 0.05f) s_text = 0.05f ;
      if (s_text > 0.2f) s_text = 0.2f ;
      this.title.s_text = s_text ;
    }

    //==========
    // Graphics.
    //==========
    // Make a Bitmap image of the graphic.
    public Bitmap Draw (Size size)
    {
      // Convenience overload that forwards the Size's width and height.
      return this.Draw (size.Width , size.Height) ;
    }
    public Bitmap Draw (int xsize , int ysize)
    {
      int    n , m ;
      int    p , q ;

      //-- Definition of shape --//
      float[] s_box = new float[3] ;
      // The scene is laid out in a fixed 800 x 600 x 600 model box handed to RenderStart,
      // independent of the output pixel size.
      s_box[0] = 800 ;
      s_box[1] = 600 ;
      s_box[2] = 600 ;

      float[] s_base = new float[3] ;
      // The base slab is 480 x 18 x 240 model units.
      s_base[0] = s_box[0] * 60/ 100 ;
      s_base[1] = s_box[1] *  3/ 100 ;
      s_base[2] = s_box[2] * 40/ 100 ;

      float[] c_base = new float[3] ;
      c_base[0] = 0 ;
      // Base center y = -300 + 108 = -192, so its top face sits at -183.
      c_base[1] = -s_box[1] / 2 + s_box[1] * 18/100 ;
      c_base[2] = 0 ;

      float[] s_paper = new float[3] ;
      // The plotting volume for series is 440 x 330 x 210 model units.
      s_paper[0] = s_box[0] * 55 / 100 ;
      s_paper[1] = s_box[1] * 55 / 100 ;
      s_paper[2] = s_box[2] * 35 / 100 ;

      float[] c_paper = new float[3] ;
      c_paper[0] = 0 ;
      // c_paper y = -192 + 9 + 165 = -18, which puts the plotting volume's bottom at -183, exactly
      // on the base's top face.
      c_paper[1] = c_base[1] + s_base[1] / 2 + s_paper[1] / 2 ;
      c_paper[2] = 0 ;

      //-- Create workspace --//
      Bitmap b_work = new Bitmap (xsize , ysize) ;
      // The backdrop is painted before the wallpaper, so the wallpaper covers it wherever the
      // image lies.
      Graphics gm_work = Graphics.FromImage (b_work) ;
      this.back.Paint (gm_work) ;
      this.paper.Paint (gm_work) ;

      //-- Create 3-D operations --//
      Draw3d d3 = new Draw3d () ;
      // Draw3d gets its own bitmap of the same size; its result is copied onto the work bitmap
      // after RenderStop.
      d3.BitmapNew (xsize , ysize) ;

      ArrayList ra_view = new ArrayList () ;
      // Each rotation list pairs the X angle with the components 0, 1, 0, and the Y angle with cos
      // X, 0, sin X; the Sin and Cos helpers take degrees, like the stored angles.
      ra_view.Add (new Rotate3d (this.r_view.X  , 0 , 1 , 0)) ;
      ra_view.Add (new Rotate3d (this.r_view.Y , this.Cos (this.r_view.X) , 0 , this.Sin (this.r_view.X))) ;

      ArrayList ra_light = new ArrayList () ;
      ra_light.Add (new Rotate3d (this.r_light.X  , 0 , 1 , 0)) ;
      ra_light.Add (new Rotate3d (this.r_light.Y , this.Cos (this.r_light.X) , 0 , this.Sin (this.r_light.X))) ;

      // c_mask is converted to the packed integer form and passed to RenderStart; the same color
      // is made transparent after rendering.
      d3.RenderStart (new Vector3d (s_box) , ra_view , ra_light , this.ConvertColor (this.c_mask) ) ;

      // The label font reaches Draw3d as a GDI font handle made from f_text.
      d3.TextFont (this.f_text.ToHfont () , 0.2f) ;

      //-- Draw the objects --//
      ArrayList   ra_rotation = new ArrayList () ;
      // style and line are passed unchanged to every DrawCube and DrawCylinder call below;
      // ra_rotation stays empty, so boxes are drawn unrotated.
      int         style = 27 ;
      int         line = 1 ;

      // Base
      d3.DrawCube (new Vector3d (c_base) , ra_rotation , new Vector3d (s_base) , this.ConvertColor (this.c_base) , style) ;

      bool show_label = true ;
      // Label mode 0 hides both the row and the column labels; the other modes also pick which
      // side the row labels use.
      if (this.m_label == 0) show_label = false ;

      // Bars.
      int  i_col = this.l_column.Count ;
      int  i_row = this.l_row.Count ;
      int  i_data = this.l_data.Count ;

      // Series and all labels are drawn only when there is at least one column and one series;
      // DataMaximum depends on the column list being non-empty.
      if ((i_col != 0) && (i_data != 0))
      {
        //-- Find data maximum --//
        double data_max = this.DataMaximum () ;

        // data_max covers the largest positive value within the column span and the top row label;
        // when it is 0 no series or row labels are drawn, but column labels still are.
        if (data_max > 0)
        {
          MyData  md ;
          int     x_min , x_max ;

          //-- Standard positions --//
          float x1 = c_paper[0] - s_paper[0] / 2 ;
          // x1, y1, z1 is the left, bottom, front corner of the plotting volume: (-220, -183, 105)
          // in model units.
          float y1 = c_paper[1] - s_paper[1] / 2 ;
          float z1 = c_paper[2] + s_paper[2] / 2 ;

          float yy = 0 ;
          float xx = 0 ;
          float zz = 0 ;

          // Each column gets a slot xu wide and each series a lane zu deep; with 10 columns and 3
          // series, xu = 44 and zu = 70.
          float xu = s_paper[0] / i_col ;
          float yu = s_paper[1] ;
          float zu = s_paper[2] / i_data ;

          // Bars take 80% of their slot and lane, so 44 and 70 become 35.2 and 56, leaving gaps
          // between neighbours.
          float xu1 = xu * 80/100 ;
          float yu1 = yu ;
          float zu1 = zu * 80/100 ;

          //-- Bar graphs --//
          for (n = 0; n < i_data; n++)
          {
            md = (MyData)this.l_data[n] ;

            // Series n sits zz back from the front face, so the first series added is frontmost.
            zz = s_paper[2] * n / i_data ;

            x_min = md.index_min ;
            x_max = md.index_max ;

            // Clip mode 1 narrows the drawn index range of this series; other modes use its full
            // range.
            switch (this.clip.mode)
            {
              case 1 :
                x_min = System.Math.Max (x_min , this.clip.index_min) ;
                x_max = System.Math.Min (x_max , this.clip.index_max) ;
                break ;
            }

            // first marks the start of a drawn run, so the line ribbon gets its left cap and the
            // dot chart gets its opening sphere.
            bool   first = true ;
            double prev = 0 ;
            int    prev_index = 0 ;

            for (m = 0; m < i_col; m++)
            {
              MyColumn mc = (MyColumn) this.l_column[m] ;

              // xx is the left edge of column m and xxp that of the column before it, both
              // measured from x1.
              xx = s_paper[0] * m / i_col ;
              float xxp = 0 ;
              if (m != 0)
              {
                xxp = s_paper[0] * (m - 1) / i_col ;
              }

              // Every column's index must lie inside every series' range, because MyData.Get
              // throws otherwise; v is clamped at 0 and scaled so data_max fills the 330-unit
              // height, so 10 of 40 becomes 82.5.
              double v = System.Math.Max (0 , md.Get (mc.index)) ;
              double vv = yu1 * v / data_max ;

              switch (md.type)
              {
                // Line graph.
                case 1 :
                  // From the second column on, the ribbon runs from the previous column's center
                  // to this column's center and is split into one segment per data index in
                  // between, so indices skipped by the columns still shape the line.
                  if (m != 0)
                  {
                    float xxn = xxp + xu / 2 ;
                    float xxn1 = xx + xu / 2 ;

                    // p counts indices from the previous column to this one; with columns at 0 and
                    // 5, p = 5 and each segment spans one fifth of the center-to-center distance.
                    for (p = mc.index - prev_index , q = 0 ; q < p ; q++)
                    {
                      int crt_index = prev_index + q + 1 ;

                      // Indices outside the clipped range draw nothing and don't update prev.
                      if ((crt_index >= x_min) && (crt_index <= x_max))
                      {
                        v = System.Math.Max (0 , md.Get (crt_index)) ;
                        double vv1 = yu1 * v / data_max ;

                        // The segment ending at x_min is skipped because nothing lies to its left;
                        // its value only seeds prev for the next segment.
                        if (crt_index != x_min)
                        {
                          bool sv = false ;
                          bool ev = false ;

                          // The first drawn segment gets a left end cap; the segment at x_max, or
                          // the final segment of the last column, gets a right end cap.
                          if (first)
                          {
                            first = false ;
                            sv = true ;
                          }
                          if ((crt_index == x_max) || ((m == i_col - 1) && (q == p - 1)))
                          {
                            ev = true ;
                          }

                          // Segments where both ends are at 0 are skipped, leaving gaps in the
                          // ribbon over runs of zeros.
                          if ((prev > 0) || (vv1 > 0))
                          {
                            // z2 and z3 are the segment's left and right x offsets from the
                            // previous column's center.
                            float z2 = (xxn1 - xxn) * q / p ;
                            float z3 = (xxn1 - xxn) * (q + 1) / p ;
                            ArrayList ra_old = new ArrayList () ;

                            ra_old.Clear () ;
                            // The front face is a quad from the previous height at z2 to the new
                            // height at z3, closed down to the floor, in the plane of the lane's
                            // front edge.
                            ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy + (float) vv1 , z1 - zz)) ;
                            ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy , z1 - zz)) ;
                            ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy , z1 - zz)) ;
                            ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy + (float) prev , z1 - zz)) ;
                            d3.DrawPolygon (ra_old , this.ConvertColor (md.c_draw)) ;

                            // The right cap closes the ribbon's end in the x = z3 plane across the
                            // 80% lane depth.
                            if (ev)
                            {
                              ra_old.Clear () ;
                              ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy + (float) vv1 , z1 - zz - zu1)) ;
                              ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy , z1 - zz - zu1)) ;
                              ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy , z1 - zz)) ;
                              ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy + (float) vv1 , z1 - zz)) ;
                              d3.DrawPolygon (ra_old , this.ConvertColor (md.c_draw)) ;
                            }

                            // The left cap closes the start in the x = z2 plane at the previous
                            // height.
                            if (sv)
                            {
                              ra_old.Clear () ;
                              ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy + (float) prev , z1 - zz)) ;
                              ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy , z1 - zz)) ;
                              ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy , z1 - zz - zu1)) ;
                              ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy + (float) prev , z1 - zz - zu1)) ;
                              d3.DrawPolygon (ra_old , this.ConvertColor (md.c_draw)) ;
                            }

                            // The top strip joins the two heights across the lane depth, giving
                            // the ribbon its slope.
                            ra_old.Clear () ;
                            ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy + (float) vv1 , z1 - zz - zu1)) ;
                            ra_old.Add (new Vector3d (x1 + xxn + z3 , y1 + yy + (float) vv1 , z1 - zz)) ;
                            ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy + (float) prev , z1 - zz)) ;
                            ra_old.Add (new Vector3d (x1 + xxn + z2 , y1 + yy + (float) prev , z1 - zz - zu1)) ;
                            d3.DrawPolygon (ra_old , this.ConvertColor (md.c_draw)) ;
                          }
                        }

                        // prev carries the scaled height to the next segment; when the loop ends
                        // it equals this column's scaled value.
                        prev = vv1 ;
                      }
                    }
                  }

                  break ;

                // Bar graph.
                case 2 :
                  // A bar is drawn only when its column lies inside the clipped range and its
                  // value is positive, so zero or negative values leave an empty slot.
                  if ((mc.index >= x_min) && (mc.index <= x_max) && (vv > 0))
                  {
                    // Bar size is 80% of the slot width, the scaled value as height, and 80% of
                    // the lane depth.
                    float[] s_box1 = new float[3] ;
                    s_box1[0] = xu1 ;
                    s_box1[1] = (float) vv ;
                    s_box1[2] = zu1 ;

                    float[] c_box1 = new float[3] ;
                    // Centers are offset by half the size so each bar stands on y1 with its front
                    // face on the lane's front edge.
                    c_box1[0] = x1 + xx + s_box1[0] / 2 ;
                    c_box1[1] = y1 + yy + s_box1[1] / 2 ;
                    c_box1[2] = z1 - zz - s_box1[2] / 2 ;

                    d3.DrawCube (new Vector3d (c_box1) , ra_rotation , new Vector3d (s_box1) , this.ConvertColor (md.c_draw) , style) ;
                  }

                  break ;

                // Dot graph.
                case 3 :
                  // Dots start from the second column and inside the clipped range; the column at
                  // x_min is skipped, so the first link drawn ends at the column after it.
                  if ((m != 0) && (mc.index >= x_min) && (mc.index <= x_max) && (mc.index != x_min))
                  {
                    if ((prev > 0) || (vv > 0))
                    {
                      // zt is 8 model units: it is the cylinder radius, the height each dot sits
                      // above its value, and the base of the sphere radius, zt * 1.75 = 14.
                      float zt = 8 ;

                      float[] tx = new float[3] ;
                      if (first)
                      {
                        first = false ;
                        tx[0] = x1 + xxp + xu / 2 ;
                        tx[1] = y1 + (float) prev + zt ;
                        tx[2] = z1 - zz - zu / 2 ;
                        d3.DrawSphere (new Vector3d (tx) , zt * 1.75f , 24 , 16 , this.ConvertColor (md.c_draw)) ;
                      }

                      tx[0] = x1 + xx + xu / 2 ;
                      tx[1] = y1 + (float) vv + zt ;
                      tx[2] = z1 - zz - zu / 2 ;
                      d3.DrawSphere (new Vector3d (tx) , zt * 1.75f , 24 , 16 , this.ConvertColor (md.c_draw)) ;

                      // The link runs from the previous dot to this one: tl is one slot plus one
                      // unit, th is the height change, and tc is the midpoint between the dots.
                      float tl = xu + 1 ;
                      float th = (float) (vv - prev) ;

                      float[] tc = new float[3] ;
                      tc[0] = tx[0] - tl / 2 ;
                      tc[1] = tx[1] - th / 2 ;
                      tc[2] = tx[2] ;

                      // The cylinder is tilted about z by atan(th / tl) in degrees and given a
                      // length of sqrt(tl² + th²); for tl = 45 and th = 33 that is about 36.3
                      // degrees and 55.8 units.
                      float zs = this.Atan (th / tl) ;

                      ArrayList al = new ArrayList() ;
                      al.Add (new Rotate3d (zs , 0 , 0 , 1)) ;

                      float zl = (float) System.Math.Sqrt (tl * tl + th * th) ;
                      d3.DrawCylinder (new Vector3d (tc) , al , zt , zt , zl , 24 , this.ConvertColor (md.c_draw) , line) ;
                    }
                    else first = true;
                  }
                  break ;
              }

              // prev_index and prev always move on to this column, even when nothing was drawn, so
              // the next column links from here.
              prev_index = mc.index ;
              prev = vv ;
            }
          }

          if (show_label)
          {
            // Row labels.
            bool right = false;
            bool left = false;

            // In mode 1 the labels go on the right when the view is turned positive and on the
            // left otherwise; mode 2 uses the opposite side.
            if (this.m_label == 1)
            {
              if (this.r_view.X > 0)
              {
                right = true;
              }
              else
              {
                left = true;
              }
            }

            if (this.m_label == 2)
            {
              if (this.r_view.X > 0)
              {
                left = true;
              }
              else
              {
                right = true;
              }
            }

            // y_back is the lowest height the next label may use; it starts at the plotting floor.
            float y_back = c_paper[1] - s_paper[1] / 2 ;
            for(n = 0 ; n < i_row ; n++)
            {
              MyRow mr = (MyRow) this.l_row[n] ;

              // Row heights use the same scaling as the series, so a row at data_max reaches the
              // top of the plotting volume.
              float vv = (float) (yu1 * mr.index / data_max) ;
              if (vv > 0)
              {
                if (this.m_label == 1)
                {
                  // In mode 1, the side line runs front to back along the left edge of the base
                  // when labels are on the left.
                  if(left)
                    d3.DrawLine (new Vector3d(c_base[0] - s_base[0]/2, c_base[1] + s_base[1]/2 + vv, c_base[2] + s_base[2]/2),
                                 new Vector3d(c_base[0] - s_base[0]/2, c_base[1] + s_base[1]/2 + vv, c_base[2] - s_base[2]/2),
                                 1, this.ConvertColor(this.c_label));
                }

                // The back grid line across the rear edge of the base is drawn in both modes 1 and
                // 2.
                d3.DrawLine (new Vector3d(c_base[0] - s_base[0]/2, c_base[1] + s_base[1]/2 + vv, c_base[2] - s_base[2]/2),
                             new Vector3d(c_base[0] + s_base[0]/2, c_base[1] + s_base[1]/2 + vv, c_base[2] - s_base[2]/2),
                             1, this.ConvertColor(this.c_label));

                if(this.m_label == 1)
                {
                  if(right)
                  d3.DrawLine (new Vector3d(c_base[0] + s_base[0]/2, c_base[1] + s_base[1]/2 + vv, c_base[2] - s_base[2]/2),
                               new Vector3d(c_base[0] + s_base[0]/2, c_base[1] + s_base[1]/2 + vv, c_base[2] + s_base[2]/2),
                               1, this.ConvertColor(this.c_label));
                }
              }

              // Left labels end 5 units before the base edge (the text width is subtracted); right
              // labels start 5 units past it.
              float[] lx = new float[3] ;
              if(left) lx[0] = c_base[0] - s_base[0]/2 - mr.s_text.Width - 5;
              if(right)lx[0] = c_base[0] + s_base[0]/2 + 5;
              lx[1] = c_base[1] + s_base[1]/2 + vv;

              // Labels are pushed up so they never overlap the one below; with 27-unit text, rows
              // at 0 and 10 land at -183 and -156 instead of -173.
              if (lx[1] < y_back) lx[1] = y_back;
              // Labels sit at the front edge of the base in mode 1 and at the back edge in mode 2.
              if (this.m_label == 1) lx[2] = c_base[2] + s_base[2]/2;
              if (this.m_label == 2) lx[2] = c_base[2] - s_base[2]/2;

              d3.DrawString(new Vector3d(lx), 24, this.ConvertColor(c_label), mr.text);
              // Labels are still placed when the row height is 0 or less; only the grid lines are
              // skipped.
              y_back = lx[1] + mr.s_text.Height ;
            }
          }
        }

        // Column Labels.
        if (show_label)
        {
          // x_back tracks where the last drawn column label ended, starting at the plotting
          // volume's left edge.
          float x_back = c_paper[0] - s_paper[0] / 2 ;
          for (n = 0; n < i_col; n++)
          {
            MyColumn mc = (MyColumn)this.l_column[n];

            float[] lx = new float[3] ;
            // Each label is centered in its column slot just below the base's bottom face; with
            // 44-unit slots and 20-unit text, label 1 starts at -220 + 44 + 12 = -164.
            lx[0] = c_paper[0] - s_paper[0]/2 + s_paper[0] * n / i_col + (s_paper[0] /i_col - mc.s_text.Width) / 2;
            lx[1] = c_base[1] - s_base[1]/2 - mc.s_text.Height;
            lx[2] = c_base[2] + s_base[2]/2;

            // A label that would start before the previous one ends is skipped, so crowded columns
            // show only every few labels.
            if (lx[0] >= x_back)
            {
              d3.DrawString(new Vector3d(lx) , 24 , this.ConvertColor(c_label) , mc.text);
              x_back = lx[0] + mc.s_text.Width ;
            }
          }
        }
      }

    // Execute rendering.

    d3.RenderStop () ;

    // Create the drawing image.
    Bitmap b_draw = Image.FromHbitmap (d3.BitmapHandle) ;

    // Transparent operation.
    b_draw.MakeTransparent (this.c_mask) ;

    // Draw into canvas.
    gm_work.DrawImage (b_draw , 0 , 0) ;
    // The rendered image has already been copied onto the work bitmap, so it can be released;
    // Draw3d's own bitmap is freed next through BitmapDelete.
    b_draw.Dispose () ;

    // Delete rendering image.
    d3.BitmapDelete () ;

    // Graph title.
    switch (this.m_title)
    {
      // The title and legend are painted with GDI+ after the 3-D image, so they always sit on top;
      // mode 0 skips them.
      case 1 :
        this.PaintTitle (gm_work , false) ;
        break ;
      case 2 :
        this.PaintTitle (gm_work , true) ;
        break ;
    }

    // Legend.
    switch (this.m_legend)
    {
      // Mode 2 draws the legend on a c_plate box; the returned work bitmap belongs to the caller,
      // while its Graphics is disposed here.
      case 1 :
        this.PaintLegend (gm_work , false) ;
        break ;
      case 2 :
        this.PaintLegend (gm_work , true) ;
        break ;
    }

    // Delete work image.
    gm_work.Dispose () ;

    // Return.
    return b_work ;
  }

  //==========
  // File input and output.
  //==========
  // Output.
  public void FileOut (String fname)
  {
    // Writes a GraphHead followed by tagged records, each starting with a tag byte from 1 to 15,
    // and ends with a 0 byte; FileIn reads the same layout.
    int             m , n ;
    FileStream      fs ;
    byte[]          ba ;
    int             l ;
    UTF8Encoding    utf8 = new UTF8Encoding () ;
    MyData          md ;
    MyColumn        mc ;
    MyRow           mr ;

    //-- Create file --//
    fs = new FileStream (fname , FileMode.Create , FileAccess.Write) ;
    // FileMode.Create replaces any existing file with this name.
    GraphHead gh = new GraphHead () ;
    gh.Write (fs) ;

    //-- Data --//
    n = this.l_data.Count ;
    for (m = 0 ; m < n ; m++)
    {
      md = (MyData) this.l_data[m] ;
      // Tag 1 holds one series: ID length as Int16 and its UTF-8 bytes, index_min and index_max as
      // Int16, ARGB color, type byte, then one double per index in order.
      ByteStream.PutByte (fs , 1) ;

      ba = utf8.GetBytes (md.ID) ;
      l = ba.Length ;
      ByteStream.PutInt16 (fs , (short) l) ;
      fs.Write (ba , 0 , l) ;

      // FileIn reads these back as Int16, so indices and text lengths must fit in 16 bits to
      // round-trip.
      ByteStream.PutInt16 (fs , (short) md.index_min) ;
      ByteStream.PutInt16 (fs , (short) md.index_max) ;
      ByteStream.PutInt32 (fs , md.c_draw.ToArgb ()) ;
      ByteStream.PutByte (fs , (byte) md.type) ;
      for (l = md.index_min ; l <= md.index_max ; l++)
      {
        ByteStream.PutDouble (fs , md.Get (l)) ;
      }
    }

    //-- Columns --//
    n = this.l_column.Count ;
    for (m = 0 ; m < n ; m++)
    {
      mc = (MyColumn) this.l_column[m] ;

      // Tag 2 holds one column label: its index as Int16, then the length-prefixed UTF-8 text.
      ByteStream.PutByte (fs , 2) ;
      ByteStream.PutInt16 (fs , (short) mc.index) ;
      ba = utf8.GetBytes (mc.text) ;
      l = ba.Length ;
      ByteStream.PutInt16 (fs , (short) l) ;
      fs.Write (ba , 0 , l) ;
    }

    //-- Row labels --//
    n = this.l_row.Count ;
    for (m = 0 ; m < n ; m++)
    {
      mr = (MyRow) this.l_row[m] ;

      // Tag 3 holds one row label: its double index, then the length-prefixed UTF-8 text.
      ByteStream.PutByte (fs , 3) ;
      ByteStream.PutDouble (fs , mr.index) ;
      ba = utf8.GetBytes (mr.text) ;
      l = ba.Length ;
      ByteStream.PutInt16 (fs , (short) l) ;
      fs.Write (ba , 0 , l) ;
    }

    //-- Clipping --//
    ByteStream.PutByte (fs , 4) ;
    // Tag 4 holds the clip mode as a byte and both bounds as Int16.
    ByteStream.PutByte (fs , (byte) this.clip.mode) ;
    ByteStream.PutInt16 (fs , (short) this.clip.index_min) ;
    ByteStream.PutInt16 (fs , (short) this.clip.index_max) ;

    //-- View and Light position --//
    ByteStream.PutByte (fs , 5) ;
    // Tags 5 and 6 each hold an X and Y angle as singles, for the view and the light.
    ByteStream.PutSingle (fs , this.r_view.X) ;
    ByteStream.PutSingle (fs , this.r_view.Y) ;

    ByteStream.PutByte (fs , 6) ;
    ByteStream.PutSingle (fs , this.r_light.X) ;
    ByteStream.PutSingle (fs , this.r_light.Y) ;

    //-- Back drop --//
    ByteStream.PutByte (fs , 7) ;
    // Tag 7 holds the backdrop mode and both colors; c_to is written even for a solid backdrop.
    ByteStream.PutByte (fs , (byte) this.back.mode) ;
    ByteStream.PutInt32 (fs , this.back.c_from.ToArgb ()) ;
    ByteStream.PutInt32 (fs , this.back.c_to.ToArgb ()) ;

    //-- Wall paper --//
    ByteStream.PutByte (fs , 8) ;
    // Tag 8 holds the wallpaper mode, then a byte count and image bytes; a count of 0 means no
    // image.
    ByteStream.PutByte (fs , (byte) this.paper.mode) ;
    if (this.paper.b_paper == null)
    {
      ByteStream.PutInt32 (fs , 0) ;
    }
    else
    {
      // The bitmap is saved to a temporary BMP file and read back to get its bytes, and the
      // temporary file is deleted afterwards.
      String tname = System.IO.Path.GetTempFileName () ;
      this.paper.b_paper.Save (tname , ImageFormat.Bmp) ;
      System.IO.FileStream fs2 = new FileStream (tname , FileMode.Open , FileAccess.Read) ;
      l = (int) fs2.Length ;
      byte[] b2 = new byte[l] ;
      fs2.Read (b2 , 0 , l) ;
      fs2.Close () ;

      System.IO.File.Delete (tname) ;

      ByteStream.PutInt32 (fs , l) ;
      fs.Write (b2 , 0 , l) ;
    }

    //-- Row Labels --//
    ByteStream.PutByte (fs , 9) ;
    // Tag 9 holds the label mode and label color.
    ByteStream.PutByte (fs , (byte) this.m_label) ;
    ByteStream.PutInt32 (fs , this.c_label.ToArgb ()) ;

    //-- Title --//
    ByteStream.PutByte (fs , 10) ;
    // Tag 10 holds title mode, color and position, then the line count as one byte, so at most 255
    // lines round-trip, then each line and the size fraction.
    ByteStream.PutByte (fs , (byte) this.m_title) ;
    ByteStream.PutInt32 (fs , this.c_title.ToArgb ()) ;
    ByteStream.PutSingle (fs , this.p_title.X) ;
    ByteStream.PutSingle (fs , this.p_title.Y) ;
    m = this.title.text.Length ;
    ByteStream.PutByte (fs , (byte) m) ;
    for (n = 0 ; n < m ; n++)
    {
      ba = utf8.GetBytes (this.title.text[n]) ;
      l = ba.Length ;
      ByteStream.PutInt16 (fs , (short) l) ;
      fs.Write (ba , 0 , l) ;
    }
    ByteStream.PutSingle (fs , this.title.s_text) ;

    //-- Legend --//
    ByteStream.PutByte (fs , 11) ;
    // Tag 11 holds the legend mode, color and position.
    ByteStream.PutByte (fs , (byte) this.m_legend) ;
    ByteStream.PutInt32 (fs , this.c_legend.ToArgb ()) ;
    ByteStream.PutSingle (fs , this.p_legend.X) ;
    ByteStream.PutSingle (fs , this.p_legend.Y) ;

    //-- Colors --//
    ByteStream.PutByte (fs , 12) ;
    // Tags 12, 13 and 14 each hold one ARGB color: mask, base and plate.
    ByteStream.PutInt32 (fs , this.c_mask.ToArgb ()) ;
    ByteStream.PutByte (fs , 13) ;
    ByteStream.PutInt32 (fs , this.c_base.ToArgb ()) ;
    ByteStream.PutByte (fs , 14) ;
    ByteStream.PutInt32 (fs , this.c_plate.ToArgb ()) ;

    //-- Description --//
    ByteStream.PutByte (fs , 15) ;
    // Tag 15 holds the description as a length-prefixed UTF-8 string; an empty one is written as
    // length 0, and the final 0 byte after it ends the data.
    if (this.describe.Length == 0)
    {
      ByteStream.PutInt16 (fs , 0) ;
    }
    else
    {
      ba = utf8.GetBytes (this.describe) ;
      l = ba.Length ;
      ByteStream.PutInt16 (fs , (short) l) ;
      fs.Write (ba , 0 , l) ;
    }

    //-- End-of-data --//
    ByteStream.PutByte (fs , 0) ;

    //-- Close --//
    fs.Close () ;
  }

  // Input.
  public void FileIn (String fname)
  {
    //-- Reset graph --//
    this.Reset () ;

    // Reset runs before the existence check, so a missing file still clears the graph before
    // throwing, and any record absent from the file keeps its default.
    if (File.Exists (fname))
    {
      int             m , n ;
      FileStream      fs ;
      byte[]          ba ;
      int             l ;
      UTF8Encoding    utf8 = new UTF8Encoding () ;

      // The header is checked through GraphHead.Test before any record is read; FileOut wrote it
      // with the same GraphHead type.
      fs = new FileStream (fname , FileMode.Open , FileAccess.Read) ;
      GraphHead gh = new GraphHead () ;
      gh.Test (fs) ;

      //-- Get data ---
      bool keep = true ;
      // Records are read until tag 0; a tag with no case reads nothing more and the loop goes on
      // with the next byte.
      while (keep)
      {
        //-- Begin --//
        byte b = ByteStream.GetByte (fs) ;

        switch (b)
        {
          // End-of-data
          case 0 :
            keep = false ;
            break ;

          // Data.
          case 1 :
            // ReadBytes refuses negative lengths and lengths past the end of the file, so a bad
            // length prefix throws instead of allocating or reading past the end.
            l = ByteStream.GetInt16 (fs) ;
            ba = this.ReadBytes (fs , l) ;
            String id = utf8.GetString (ba , 0 , l) ;
            int dmin = ByteStream.GetInt16 (fs) ;
            int dmax = ByteStream.GetInt16 (fs) ;
            Color c = Color.FromArgb (ByteStream.GetInt32 (fs)) ;
            int t = ByteStream.GetByte (fs) ;
            // The series must be added before SetValue, because SetValue looks it up by ID. The
            // value count is taken from dmin..dmax.
            this.DataAdd (id , dmin , dmax , c , t) ;
            for (m = dmin ; m <= dmax ; m++)
            {
              this.SetValue (id , m , ByteStream.GetDouble (fs)) ;
            }
            break ;

          // Column.
          case 2 :
            // Columns go through ColumnAdd, which re-sorts them and rejects negative or duplicate
            // indices.
            int i = ByteStream.GetInt16 (fs) ;
            l = ByteStream.GetInt16 (fs) ;
            ba = this.ReadBytes (fs , l) ;
            String s = utf8.GetString (ba , 0 , l) ;
            this.ColumnAdd (i , s) ;
            break ;

          // Row Label.
          case 3 :
            // Rows go through RowAdd, with the same ordering and duplicate rules.
            double rindex = ByteStream.GetDouble (fs) ;
            l = ByteStream.GetInt16 (fs) ;
            ba = this.ReadBytes (fs , l) ;
            String rtext = utf8.GetString (ba , 0 , l) ;
            this.RowAdd (rindex , rtext) ;
            break ;

          // Clipping.
          case 4 :
            // All three fields are read before the mode is checked, so the stream stays aligned
            // for the next record.
            int cm = ByteStream.GetByte (fs) ;

            int cmin = ByteStream.GetInt16 (fs) ;

            int cmax = ByteStream.GetInt16 (fs) ;

            switch (cm)
            {
              case 0 :
                this.ClippingOff () ;
                break ;

              case 1 :
                this.ClippingOn (cmin , cmax) ;
                break ;

              default :
                throw new Exception ("Library.Graph - Invalid clipping mode") ;
            }
            break ;

          // View position.
          case 5 :
            this.ViewX = ByteStream.GetSingle (fs) ;
            this.ViewY = ByteStream.GetSingle (fs) ;
            break ;

          // Light position.
          case 6 :
            this.LightX = ByteStream.GetSingle (fs) ;
            this.LightY = ByteStream.GetSingle (fs) ;
            break ;

          // Back drop.
          case 7 :
            int bm = ByteStream.GetByte (fs) ;

            Color bf = Color.FromArgb (ByteStream.GetInt32 (fs)) ;

            Color bt = Color.FromArgb (ByteStream.GetInt32 (fs)) ;

            switch (bm)
            {
              // Reset backdrop.
              case 0 :
                // Mode 0 leaves the backdrop as Reset set it, the black to dark blue fade, rather
                // than clearing it.
                break ;

              // Solid color.
              case 1 :
                this.BackdropSolid (bf) ;
                break ;

              // Graded color.
              case 2 :
                this.BackdropFade (bf , bt) ;
                break ;

              // Abort.
              default :
                throw new Exception ("Library.Graph - Invalid backdrop mode") ;
            }
            break ;

          // Wall paper.
          case 8 :
            int wm = ByteStream.GetByte (fs) ;

            Bitmap wp = null ;

            // The image bytes are read only when the count is positive, which matches FileOut
            // writing 0 when there is no image.
            int wl = ByteStream.GetInt32 (fs) ;

            // The bytes are written to a temporary file, loaded through Picture.SafeLoad, and the
            // file is deleted afterwards.
            if (wl > 0)
            {
              byte[] wb = this.ReadBytes (fs , wl) ;
              String tname = System.IO.Path.GetTempFileName () ;
              System.IO.FileStream fsx = new FileStream (tname , FileMode.Create , FileAccess.Write) ;
              fsx.Write (wb , 0 , wl) ;
              fsx.Close () ;

              wp = Picture.SafeLoad (tname) ; 

              System.IO.File.Delete (tname) ;
            }

            // Modes 1 to 3 go through WallpaperOn even when no image was stored; MyPaper.Paint
            // then draws nothing because the bitmap is null.
            switch (wm)
            {
              // Reset paper.
              case 0 :
                this.WallpaperOff () ;
                break ;

              // Interpret paper.
              case 1 :
                this.WallpaperOn (wm , wp) ;
                break ;

              case 2 :
                this.WallpaperOn (wm , wp) ;
                break ;

              case 3 :
                this.WallpaperOn (wm , wp) ;
                break ;

              // Abort.
              default :
                throw new Exception ("Library.Graph - Invalid wallpaper mode") ;
            }
            break ;

          // Row Label.
          case 9 :
            // Modes go through the properties, so a value other than 0, 1 or 2 in the file throws.
            this.ModeLabel = ByteStream.GetByte (fs) ;

            this.ColorOfLabel = Color.FromArgb (ByteStream.GetInt32 (fs)) ;
            break ;

          // Title.
          case 10 :
            this.ModeTitle = ByteStream.GetByte (fs) ;
            this.ColorOfTitle = Color.FromArgb (ByteStream.GetInt32 (fs)) ;
            this.TitleX = ByteStream.GetSingle (fs) ;
            this.TitleY = ByteStream.GetSingle (fs) ;
            // The line count is a single byte, matching what FileOut writes.
            m = ByteStream.GetByte (fs) ;
            String[] tt = new String[m] ;
            for (n = 0 ; n < m ; n++)
            {
              l = ByteStream.GetInt16 (fs) ;
              ba = this.ReadBytes (fs , l) ;
              tt[n] = utf8.GetString (ba , 0 , l) ;
            }
            // TitleText clamps the stored size to 0.05..0.2, as it does for callers.
            float ts = ByteStream.GetSingle (fs);
            this.TitleText (tt , ts) ;
            break ;

          // Legend.
          case 11 :
            this.ModeLegend = ByteStream.GetByte (fs) ;
            this.ColorOfLegend = Color.FromArgb (ByteStream.GetInt32 (fs)) ;
            this.LegendX = ByteStream.GetSingle (fs) ;
            this.LegendY = ByteStream.GetSingle (fs) ;
            break ;

          // Mask color.
          case 12 :
            this.ColorOfMask = Color.FromArgb (ByteStream.GetInt32 (fs)) ;
            break ;

          // Basement color.
          case 13 :
            this.ColorOfBase = Color.FromArgb (ByteStream.GetInt32 (fs)) ;
            break ;

          // Plate color.
          case 14 :
            this.ColorOfPlate = Color.FromArgb (ByteStream.GetInt32 (fs)) ;
            break ;

          // Description.
          case 15 :
            // An empty description comes back as length 0 and decodes to an empty string.
            l = ByteStream.GetInt16 (fs) ;
            ba = this.ReadBytes (fs , l) ;
            this.Description = utf8.GetString (ba , 0 , l) ;
            break;
        }
      }

      //-- Close the file --//
      fs.Close () ;
    }
    else
    {
      // Thrown after Reset has already cleared the graph.
      throw new Exception ("Library.Graph - File \"" + fname + "\" not found") ;
    }
  }

  //==========
  // Local features.
  //==========

  // Read a block of the given length from the file.
    private byte[] ReadBytes (FileStream fs , int l)
    {
      // Checks the length against the bytes left in the stream; a length of 0 returns an empty
      // array.
      if ((l < 0) || (l > fs.Length - fs.Position))
      {
        throw new Exception ("Library.Graph - Invalid length") ;
      }
      byte[] ba = new byte[l] ;
      fs.Read (ba , 0 , l) ;
      return ba ;
    }

  // Support methods.
    private float Degree_Radian (float a)
    {
      // Helpers between degrees and radians, so the public angles and the Rotate3d arguments stay
      // in degrees.
      return (float) (a * System.Math.PI / 180) ;
    }

    private float Radian_Degree (float a)
    {
      return (float) (a / System.Math.PI * 180) ;
    }

    private float Sin (float a)
    {
      // Sin, Cos and Tan take degrees; Asin, Acos and Atan return degrees.
      return (float) System.Math.Sin (Degree_Radian (a)) ;
    }

    private float Cos (float a)
    {
      return (float) System.Math.Cos (Degree_Radian (a)) ;
    }

    private float Tan (float a)
    {
      return (float) System.Math.Tan (Degree_Radian (a)) ;
    }

    private float Asin (float d)
    {
      return Radian_Degree ((float) System.Math.Asin (d)) ;
    }

    private float Acos (float d)
    {
      return Radian_Degree ((float) System.Math.Acos (d)) ;
    }

    private float Atan (float d)
    {
      // Draw uses Atan to turn a slope into the tilt, in degrees, of the dot-chart links.
      return Radian_Degree ((float) System.Math.Atan (d)) ;
    }

  // Convert a color to a 3-D piece.
    private int ConvertColor (Color color)
    {
      // Packs red in the low byte, green in the next and blue in the third, dropping alpha; for
      // example (128, 255, 128) becomes 0x80FF80.
      return color.R | (color.G << 8) | (color.B << 16) ;
    }

  // Convert text to a Size.
    private Size TextSize (String text , Font font)
    {
      Size size = Size.Empty ;
      
      // Empty text returns 0 x 0 without creating a Graphics; other text is measured on a
      // throwaway 1 x 1 bitmap with typographic format, and the fractions are truncated.
      if (text.Length > 0)
      {
        Bitmap b_test = new Bitmap (1 , 1) ;
        Graphics g_draw = Graphics.FromImage (b_test) ;
        SizeF sf = g_draw.MeasureString (text , font , 0 , StringFormat.GenericTypographic) ;
        size.Width = (int) sf.Width ;
        size.Height = (int) sf.Height ;
        g_draw.Dispose () ;
        b_test.Dispose () ;
      }

      return size ;
    }

  // Data Maximum.
    private double DataMaximum ()
    {
      int m , n ;
      double p ;
      double r , g_max ;
      MyData md ;

      g_max = 0 ;
      r = 0 ;

      // Needs at least one column and takes the first and last column indices as the span, which
      // is correct because the column list is sorted.
      int line_min = ((MyColumn)this.l_column[0]).index;
      int line_max = ((MyColumn)this.l_column[this.l_column.Count-1]).index;

      m = this.l_data.Count ;
      for (n = 0 ; n < m ; n++)
      {
        md = (MyData)this.l_data[n] ;
        // Every index in the span is checked, not only the column indices, so each series must
        // cover the whole span or Get throws; negative values count as 0.
        for (p = line_min ; p <= line_max ; p++)
        {
          r = System.Math.Max (0 , md.Get ((int)p)) ;
          if (g_max < r) g_max = r ;
        }
      }

      // The top row label raises the maximum, so with a top tick of 40 and data of 37, the tallest
      // bar reaches 37/40 of the height and the 40 line sits at the top.
      m = this.l_row.Count ;
      if (m > 0)
      {
        r = ((MyRow)this.l_row[m-1]).index;
        if (g_max < r) g_max = r ;
      }

      return g_max ;
    }

  // Draw title.
    private void PaintTitle (Graphics g_draw , bool plate)
    {
      int n ;
      int t_max = this.title.text.Length ;
      // With no title lines nothing is drawn, not even the plate.
      if (t_max == 0) return ;

      //-- Prepare --//
      SizeF size ;
      int wx = Convert.ToInt32 (g_draw.VisibleClipBounds.Width) ;
      int wy = Convert.ToInt32 (g_draw.VisibleClipBounds.Height) ;
      // Line height is the image height times the size fraction, with the bold font at 5/6 of it;
      // 600 pixels at 0.1 gives 60-pixel lines and a 50-pixel font.
      int dy = (int) (wy * this.title.s_text) ;
      Font font = new Font ("Arial" , dy * 5 / 6 , FontStyle.Bold , GraphicsUnit.Pixel) ;
      int wt_x , wt_y , wr_y ;

      int[] wl = new int[t_max] ;
      wt_x = 0 ;
      wt_y = 0 ;
      for (n = 0 ; n < t_max ; n ++)
      {
        if (this.title.text[n].Length == 0)
        {
          wl[n] = 0 ;
        }
        else
        {
          size = g_draw.MeasureString (this.title.text[n] , font , 0 , StringFormat.GenericTypographic) ;
          wl[n] = (int) size.Width ;
        }

        if (wt_x < wl[n]) wt_x = wl[n] ;
        wt_y += dy ;
      }

      //-- The backdrop --//
      int xx , yy ;

      // The block is the widest line plus 4 by the line count times dy plus 4, centered on the
      // title position; a 304-pixel block centered at 0.5 of 800 starts at x = 248.
      if ((wt_x > 0) && (wt_y > 0))
      {
        wt_x += 4 ;
        wt_y += 4 ;
        xx = (int) (wx * this.p_title.X - wt_x / 2) ;
        yy = (int) (wy * this.p_title.Y - wt_y / 2) ;

        if (plate == true)
        {
          // Unless the plate is pure black, a black shadow offset by 2 pixels and a 1-pixel black
          // border are drawn first; alpha is not considered in this test.
          if ((this.c_plate.R != 0) || (this.c_plate.G != 0) || (this.c_plate.B != 0))
          {
            g_draw.FillRectangle (Brushes.Black , xx + 2 , yy + 2 , wt_x , wt_y) ;
          g_draw.FillRectangle (Brushes.Black , xx - 1 , yy - 1 , wt_x + 2 , wt_y + 2) ;
          }
          g_draw.FillRectangle (new SolidBrush (this.c_plate) , xx , yy , wt_x , wt_y) ;
        }

        //-- Title lines --//
        int ww_x ;

        wr_y = 2 ;
        for (n = 0 ; n < t_max ; n++)
        {
          // Each line is centered within the block using its own measured width.
          ww_x = (wt_x - wl[n]) / 2 ;

          // A black shadow one pixel down and right is drawn behind the text unless the text
          // itself is pure black.
          if ((this.c_title.R != 0) || (this.c_title.G != 0) || (this.c_title.B != 0))
          {
            g_draw.DrawString (this.title.text[n] , font , Brushes.Black ,
                           xx + ww_x + 1 , yy + wr_y + 1 , StringFormat.GenericTypographic) ;
          }

          g_draw.DrawString (this.title.text[n] , font , new SolidBrush (this.c_title) ,
                           xx + ww_x , yy + wr_y , StringFormat.GenericTypographic) ;

          wr_y += dy ;
        }
      }
    }

  //---
    private void PaintLegend (Graphics g_draw , bool plate)
    {
      int n , m ;

      //-- Data --//
      m = this.l_data.Count ;
      // With no series there is no legend and no plate.
      if (m == 0) return ;

      //-- Prepare --//
      SizeF size ;
      int wx = Convert.ToInt32 (g_draw.VisibleClipBounds.Width) ;
      int wy = Convert.ToInt32 (g_draw.VisibleClipBounds.Height) ;
      // Entry height is 1/26 of the image height and the font is 5/6 of that; a 600-pixel image
      // gives 23-pixel entries and a 19-pixel font.
      int dy = wy / 26 ;
      Font font = new Font ("Arial" , dy * 5 / 6 , GraphicsUnit.Pixel) ;
      int wt_x , wt_y , wr_y ;

      wt_x = 0 ;
      wt_y = 0 ;
      for (n = 0 ; n < m ; n ++)
      {
        MyData md = (MyData) this.l_data[n] ;
        size = g_draw.MeasureString (md.ID , font , 0 , StringFormat.GenericTypographic) ;
        int wl = (int) size.Width ;

        if (wt_x < wl) wt_x = wl ;
        wt_y += dy ;
      }

      //-- The backdrop --//
      int xx , yy ;

      if ((wt_x > 0) && (wt_y > 0))
      {
        // The width adds dy for the color swatch beside the widest ID, plus a 4-pixel margin.
        wt_x = wt_x + 4 + dy ;
        wt_y = wt_y + 4 ;
        xx = (int) (wx * this.p_legend.X - wt_x / 2) ;
        yy = (int) (wy * this.p_legend.Y - wt_y / 2) ;

        if (plate == true)
        {
          // Same plate rule as the title: the shadow and border are skipped when the plate is pure
          // black.
          if ((this.c_plate.R != 0) || (this.c_plate.G != 0) || (this.c_plate.B != 0))
          {
            g_draw.FillRectangle (Brushes.Black , xx + 2 , yy + 2 , wt_x , wt_y) ;
          g_draw.FillRectangle (Brushes.Black , xx - 1 , yy - 1 , wt_x + 2 , wt_y + 2) ;
          }
          g_draw.FillRectangle (new SolidBrush (this.c_plate) , xx , yy , wt_x , wt_y) ;
        }

        //-- Legend entries --//
        int k ;

        wr_y = 2 ;
        for (n = 0 ; n < m ; n ++)
        {
          k = 2 ;

          MyData md = (MyData) this.l_data[n] ;

          //-- Color sample --//
          g_draw.FillRectangle (Brushes.Black , xx + k + 4 , yy + wr_y + 4 , dy - 6 , dy - 6) ;
          g_draw.FillRectangle (Brushes.Black , xx + k + 1 , yy + wr_y + 1 , dy - 4 , dy - 4) ;
          g_draw.FillRectangle (new SolidBrush (md.c_draw) , xx + k + 2 , yy + wr_y + 2 , dy - 6 , dy - 6) ;

          k += dy ;

          // Text starts one dy past the swatch and gets a one-pixel black shadow unless the legend
          // color is pure black.
          if ((this.c_legend.R != 0) || (this.c_legend.G != 0) || (this.c_legend.B != 0))
          {
            g_draw.DrawString (md.ID , font , Brushes.Black ,
                             xx + k + 1 , yy + wr_y + 1 , StringFormat.GenericTypographic) ;
          }

          g_draw.DrawString (md.ID , font , new SolidBrush (this.c_legend) ,
                           xx + k , yy + wr_y , StringFormat.GenericTypographic) ;

          wr_y += dy ;
        }
      }
    }
  }
}
