using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Text;

namespace Library
{
/// <summary>
/// Class that models a Canvas
/// </summary>
public partial class Canvas
{
	// Variables

	private string[] printers;
	private TheDevice device;
	private ArrayList images;
	private ArrayList polys;
	private ArrayList lines;
	private ArrayList words;
	private ArrayList fonts;
	private TheState state;
	private Stack stack;
	private Graphics gtest;
	private string c_dir;
	private bool p_win;
	private string i_type;

	/// <summary>
	/// Hook called after a page has been drawn or printed
	/// </summary>
	public CallbackPageDraw PageDraw;

	/// <summary>
	/// User data
	/// </summary>
	public object Tag;

	// Public functions

	/// <summary>
	/// Constructor
	/// </summary>
	public Canvas()
	{
		// Find installed printers
		Tag = null;
		string list = string.Empty;
		foreach(string pname in PrinterSettings.InstalledPrinters)
		{
			if(list.Length > 0)
			{
				list += '\t';
			}
			list += pname;
		}
		if(list.Length == 0)
		{
			printers = null;
		}
		else
		{
			// Tab is used as the separator because it cannot appear in the printer names gathered
			// here.
			printers = list.Split('\t');
		}

		// Create
		device = new TheDevice();
		images = new ArrayList();
		polys = new ArrayList();
		lines = new ArrayList();
		words = new ArrayList();
		fonts = new ArrayList();
		state = new TheState();
		stack = new Stack();
		Reset(string.Empty);
	}

	/// <summary>
	/// Printer names
	/// </summary>
	public string[] Printers
	{
		get
		{
			return printers;
		}
	}

	/// <summary>
	/// Paper width
	/// </summary>
	public int PaperSizeWidth
	{
		get
		{
			return device.paper.area.Width;
		}
	}

	/// <summary>
	/// Paper height
	/// </summary>
	public int PaperSizeHeight
	{
		get
		{
			return device.paper.area.Height;
		}
	}

	/// <summary>
	/// Page width
	/// </summary>
	public int PageSizeWidth
	{
		get
		{
			return device.page.area.Width;
		}
	}

	/// <summary>
	/// Page height
	/// </summary>
	public int PageSizeHeight
	{
		get
		{
			return device.page.area.Height;
		}
	}

	/// <summary>
	/// Total number of pages
	/// </summary>
	public int PageTotal
	{
		get
		{
			return state.page.total;
		}
	}

	/// <summary>
	/// Current page number
	/// </summary>
	public int PageNumber
	{
		get
		{
			return state.page.number;
		}
		set
		{
			int num = value;
			if(num < 1)
			{
				throw new Exception("Library.Canvas - Invalid \"PageNumber\"");
			}

			// The open line is justified first so its words stay on the page they were placed on.
			TextJustify(true);
			CursorHome();
			state.page.number = num;
		}
	}

	/// <summary>
	/// Cursor X position
	/// </summary>
	public int CursorX
	{
		get
		{
			return state.cursor.pdraw.X;
		}
		set
		{
			TextJustify(true);
			state.cursor.pdraw.X = value;
			// Setting X drops the X home bit but keeps the Y bit, so a later top margin change
			// still moves the cursor.
			state.cursor.home &= 2;
		}
	}

	/// <summary>
	/// Cursor Y position
	/// </summary>
	public int CursorY
	{
		get
		{
			return state.cursor.pdraw.Y;
		}
		set
		{
			TextJustify(true);
			state.cursor.pdraw.Y = value;
			// Setting Y drops the Y home bit but keeps the X bit, so a later left margin change
			// still moves the cursor.
			state.cursor.home &= 1;
		}
	}

	/// <summary>
	/// Top margin
	/// </summary>
	public int MarginTop
	{
		get
		{
			return state.margin.top;
		}
		set
		{
			state.margin.top = value;
			if((state.cursor.home & 2) != 0)
			{
				state.cursor.pdraw.Y = state.margin.top;
			}
		}
	}

	/// <summary>
	/// Bottom margin
	/// </summary>
	public int MarginBottom
	{
		get
		{
			return state.margin.bottom;
		}
		set
		{
			state.margin.bottom = value;
		}
	}

	/// <summary>
	/// Left margin
	/// </summary>
	public int MarginLeft
	{
		get
		{
			return state.margin.left;
		}
		set
		{
			state.margin.left = value;
			if((state.cursor.home & 1) != 0)
			{
				state.cursor.pdraw.X = state.margin.left + state.margin.indent;
			}
		}
	}

	/// <summary>
	/// Right margin
	/// </summary>
	public int MarginRight
	{
		get
		{
			return state.margin.right;
		}
		set
		{
			state.margin.right = value;
		}
	}

	/// <summary>
	/// Indent
	/// </summary>
	public int MarginIndent
	{
		get
		{
			return state.margin.indent;
		}
		set
		{
			state.margin.indent = value;
			if((state.cursor.home & 1) != 0)
			{
				state.cursor.pdraw.X = state.margin.left + state.margin.indent;
			}
		}
	}

	/// <summary>
	/// Justify type
	/// </summary>
	public int Justify
	{
		get
		{
			return state.margin.justify;
		}
		set
		{
			int num = value;
			switch(num)
			{
			case 0:
			case 1:
			case 2:
			case 3:
				state.margin.justify = num;
				break;
			default:
				throw new Exception("Library.Canvas - Invalid \"Justify\"");
			}
		}
	}

	/// <summary>
	/// Font name
	/// </summary>
	public string FontName
	{
		get
		{
			return state.font.name;
		}
		set
		{
			state.font.name = value;
		}
	}

	/// <summary>
	/// Font size
	/// </summary>
	public int FontSize
	{
		get
		{
			return state.font.size;
		}
		set
		{
			int num = value;
			if(num < 8)
			{
				// Font size is limited to 8 through 72 points.
				num = 8;
			}
			if(num > 72)
			{
				num = 72;
			}
			state.font.size = num;
		}
	}

	/// <summary>
	/// Font bold
	/// </summary>
	public bool FontBold
	{
		get
		{
			return state.font.bold;
		}
		set
		{
			state.font.bold = value;
		}
	}

	/// <summary>
	/// Font underline
	/// </summary>
	public bool FontUnder
	{
		get
		{
			return state.font.under;
		}
		set
		{
			state.font.under = value;
		}
	}

	/// <summary>
	/// Font italic
	/// </summary>
	public bool FontItalic
	{
		get
		{
			return state.font.italic;
		}
		set
		{
			state.font.italic = value;
		}
	}

	/// <summary>
	/// Draw resolution
	/// </summary>
	public int DrawResolution
	{
		get
		{
			return device.paper.draw;
		}
		set
		{
			int num = value;
			// Draw resolution is limited to 48 through 192 dpi.
			if(num < 48)
			{
				num = 48;
			}
			if(num > 192)
			{
				num = 192;
			}

			// Save
			device.paper.draw = num;
			// The draw resolution is scaled like the page, and every screen font is rebuilt
			// because slot 1 depends on it. The print fonts in slot 0 are untouched.
			device.page.draw = (int)(device.paper.draw * device.scale);

			// Make font(s)
			for(int i=fonts.Count,k=0;k<i;k++)
			{
				((MyFont)fonts[k]).Make(1,device.page.draw);
			}
		}
	}

	/// <summary>
	/// Color of text
	/// </summary>
	public Color ColorOfText
	{
		get
		{
			return state.color.c_text;
		}
		set
		{
			state.color.c_text = value;
		}
	}

	/// <summary>
	/// Color of line
	/// </summary>
	public Color ColorOfLine
	{
		get
		{
			return state.color.c_line;
		}
		set
		{
			state.color.c_line = value;
		}
	}

	/// <summary>
	/// Color of fill
	/// </summary>
	public Color ColorOfFill
	{
		get
		{
			return state.color.c_fill;
		}
		set
		{
			state.color.c_fill = value;
		}
	}

	/// <summary>
	/// Directory used to save image caches
	/// </summary>
	public string CacheDirectory
	{
		get
		{
			return c_dir;
		}
		set
		{
			c_dir = value.Trim();
		}
	}

	/// <summary>
	/// Print using a window
	/// </summary>
	public bool PrintWindow
	{
		get
		{
			return p_win;
		}
		set
		{
			p_win = value;
		}
	}

	/// <summary>
	/// Type of image saved in canvas file
	/// </summary>
	public string ImageType
	{
		get
		{
			return i_type;
		}
		set
		{
			string check = value.Trim().ToUpper();
			switch(check)
			{
			case "BMP":
			case "GIF":
			case "JPEG":
			case "TIFF":
				i_type = check;
				break;
			default:
				throw new Exception("Library.Canvas - Invalid \"ImageType\"");
			}
		}
	}

	/// <summary>
	/// Reset to new/blank state
	/// </summary>
	/// <param name="name">Printer name</param>
	public void Reset(string name)
	{
		// The default page is 12240 by 15840 twips, which is 8.5 by 11 inches at 1440 twips per
		// inch.
		Reset(name,12240,15840);
	}

	/// <summary>
	/// Reset to new/blank state
	/// </summary>
	/// <param name="name">Printer name</param>
	/// <param name="x">Page width (twips)</param>
	/// <param name="y">Page height (twips)</param>
	public void Reset(string name,int x,int y)
	{
		// Find printer's paper width & height
		if(name.Length == 0)
		{
			device.name = string.Empty;
			device.paper.area.Width = x;
			device.paper.area.Height = y;
			// Without a printer, measuring uses a 1x1 bitmap at an assumed 96 dpi.
			device.paper.print.Width = 96;
			device.paper.print.Height = 96;
			gtest = Graphics.FromImage(new Bitmap(1,1));
		}
		else
		{
			PrinterSettings p = new PrinterSettings();
			p.PrinterName = name;
			if(p.IsValid == true)
			{
				try
				{
					gtest = p.CreateMeasurementGraphics();
				}
				catch(NotImplementedException)
				{
					// Mono has no measurement graphics for a printer, and its printer pixel is a
					// point: text is measured on a bitmap at 72 dpi instead.
					Bitmap b = new Bitmap(1,1);
					b.SetResolution(72,72);
					gtest = Graphics.FromImage(b);
				}
				gtest.PageUnit = GraphicsUnit.Pixel;
				device.name = p.PrinterName;
				// PaperSize is in hundredths of an inch; for example, 850 * 1440 / 100 = 12240
				// twips.
				device.paper.area.Width = (int)(p.DefaultPageSettings.PaperSize.Width * 1440L / 100);
				device.paper.area.Height = (int)(p.DefaultPageSettings.PaperSize.Height * 1440L / 100);
				device.paper.print.Width = (int)(gtest.DpiX);
				device.paper.print.Height = (int)(gtest.DpiY);
				if(p.DefaultPageSettings.Landscape == true)
				{
					// In landscape, both the paper size and the DPI pair are swapped so width
					// stays the horizontal axis.
					Utility.Swap(ref device.paper.area);
					Utility.Swap(ref device.paper.print);
				}
			}
			else
			{
				throw new Exception("Library.Canvas - Invalid printer name");
			}
		}
		device.paper.draw = 96;

		// Compute scale
		device.page.area.Width = x;
		device.page.area.Height = y;
		decimal x_scale = (decimal)device.paper.area.Width / (decimal)device.page.area.Width;
		decimal y_scale = (decimal)device.paper.area.Height / (decimal)device.page.area.Height;
		// The scale shrinks a page larger than the paper to fit, but never enlarges a smaller
		// page. For example, a 24480-twip page on 12240-twip paper gives 0.5.
		device.scale = Math.Min((decimal)1.0,Math.Min(x_scale,y_scale));

		// Compute sizes
		device.page.print.Width = (int)(device.paper.print.Width * device.scale);
		device.page.print.Height = (int)(device.paper.print.Height * device.scale);
		device.page.draw = (int)(device.paper.draw * device.scale);

		// Reset
		images.Clear();
		polys.Clear();
		lines.Clear();
		words.Clear();
		fonts.Clear();
		state.Reset();
		stack.Clear();

		// No files
		c_dir = string.Empty;
		p_win = true;
		i_type = "BMP";

		// Page one
		DoPage();
	}

	/// <summary>
	/// New paragraph
	/// </summary>
	public void NewParagraph()
	{
		// A page break happens only when no line is open and the cursor is already past the bottom
		// margin.
		if(state.chain.length == 0 && state.cursor.pdraw.Y > (device.page.area.Height - state.margin.bottom))
		{
			DoPage();
		}
		DoParagraph();
	}

	/// <summary>
	/// New page
	/// </summary>
	public void NewPage()
	{
		DoPage();
	}

	/// <summary>
	/// Measure text string
	/// </summary>
	/// <param name="text">Text</param>
	/// <returns>Size</returns>
	public Size Measure(string text)
	{
		int findex = LoadFont(state.font.name,state.font.size,state.font.bold,state.font.under,state.font.italic);
		MyFont font = (MyFont)fonts[findex];
		Size size = TextSize(text,font.fonts[0]);
		return size;
	}

	/// <summary>
	/// Put text on the page
	/// </summary>
	/// <param name="text">Text</param>
	public void PutText(string text)
	{
		int findex = -1;
		// An empty separator array splits on whitespace, so tabs and newlines divide words too,
		// and runs of spaces give empty entries that are skipped.
		string[] word = text.Split(new char[] {});
		int num = word.Length;
		if(num > 0)
		{
			for(int i=0;i<num;i++)
			{
				int len = word[i].Length;
				if(len > 0)
				{
					len--;
					// A word wrapped in braces is a command, and the text between the braces is
					// parsed by TextCommand. For example, {FontSize,14} sets the size to 14.
					if(word[i][0] == '{' && word[i][len] == '}')
					{
						len--;
						if(len > 0 && TextCommand(word[i].Substring(1,len)) == true)
						{
							// After a font command the font index is cleared, so the next word
							// looks up the new font once.
							findex = -1;
						}
					}
					else
					{
						// Do only once after a command
						if(findex == -1)
						{
							findex = LoadFont(state.font.name,state.font.size,state.font.bold,state.font.under,state.font.italic);
						}

						// Append word & space
						AppendWord(word[i],findex);
					}
				}
			}
		}
	}

	/// <summary>
	/// Put line on the page
	/// </summary>
	/// <param name="a">Point A</param>
	/// <param name="b">Point B</param>
	/// <param name="wide">Wide</param>
	public void PutLine(Point a,Point b,int wide)
	{
		PutLine(a.X,a.Y,b.X,b.Y,wide);
	}

	/// <summary>
	/// Put line on the page
	/// </summary>
	/// <param name="ax">Point A x-coordinate</param>
	/// <param name="ay">Point A y-coordinate</param>
	/// <param name="bx">Point B x-coordinate</param>
	/// <param name="by">Point B y-coordinate</param>
	/// <param name="wide">Wide</param>
	public void PutLine(int ax,int ay,int bx,int by,int wide)
	{
		// Check wide
		if(wide < 1)
		{
			// Width is kept in 1 through 360 twips, which is at most a quarter inch.
			wide = 1;
		}
		if(wide > 360)
		{
			wide = 360;
		}

		// Create
		MyLine line = new MyLine();
		line.page = state.page.number;
		line.a.X = ax;
		line.a.Y = ay;
		line.b.X = bx;
		line.b.Y = by;
		line.wide = wide;
		line.c_line = state.color.c_line;

		// Save
		lines.Add(line);
		state.page.Dirty(line.page,ColorTest(line.c_line));
	}

	/// <summary>
	/// Put polygon on the page
	/// </summary>
	/// <param name="points">Points</param>
	/// <param name="wide">Wide</param>
	/// <param name="d_line">Draw line</param>
	/// <param name="d_fill">Draw fill</param>
	public void PutPolygon(Point[] points,int wide,bool d_line,bool d_fill)
	{
		// Check
		if(points.Length < 3)
		{
			throw new Exception("Library.Canvas - Invalid number of points");
		}

		if(d_line == true || d_fill == true)
		{
			// Check wide
			if(wide < 1)
			{
				wide = 1;
			}
			if(wide > 360)
			{
				wide = 360;
			}

			// Create
			MyPoly poly = new MyPoly();
			poly.page = state.page.number;
			poly.points = points;
			poly.wide = wide;
			poly.d_line = d_line;
			poly.d_fill = d_fill;
			poly.c_line = state.color.c_line;
			poly.c_fill = state.color.c_fill;

			// Save
			polys.Add(poly);
			if(poly.d_line == true)
			{
				state.page.Dirty(poly.page,ColorTest(poly.c_line));
			}
			if(poly.d_fill == true)
			{
				state.page.Dirty(poly.page,ColorTest(poly.c_fill));
			}
		}
	}

	/// <summary>
	/// Put image on the page
	/// </summary>
	/// <param name="pdraw">Position</param>
	/// <param name="sdraw">Size</param>
	/// <param name="fname">Filename</param>
	/// <param name="cache">Use image cache</param>
	public void PutImage(Point pdraw,Size sdraw,string fname,bool cache)
	{
		PutImage(pdraw.X,pdraw.Y,sdraw.Width,sdraw.Height,fname,cache);
	}

	/// <summary>
	/// Put image on the page
	/// </summary>
	/// <param name="pdraw">Position</param>
	/// <param name="sdraw">Size</param>
	/// <param name="bshow">Image object</param>
	/// <param name="cache">Use image cache</param>
	public void PutImage(Point pdraw,Size sdraw,Bitmap bshow,bool cache)
	{
		PutImage(pdraw.X,pdraw.Y,sdraw.Width,sdraw.Height,bshow,cache);
	}

	/// <summary>
	/// Put image on the page
	/// </summary>
	/// <param name="px">Position x-coordinate</param>
	/// <param name="py">Position y-coordinate</param>
	/// <param name="sx">Size x-coordinate</param>
	/// <param name="sy">Size y-coordinate</param>
	/// <param name="fname">Filename</param>
	/// <param name="cache">Use image cache</param>
	public void PutImage(int px,int py,int sx,int sy,string fname,bool cache)
	{
		if(File.Exists(fname) == true)
		{
			Bitmap bshow = Picture.SafeLoad(fname);
			PutImage(px,py,sx,sy,bshow,cache);
		}
		else
		{
			throw new Exception("Library.Canvas - File \"" + fname + "\" not found");
		}
	}

	/// <summary>
	/// Put image on the page
	/// </summary>
	/// <param name="px">Position x-coordinate</param>
	/// <param name="py">Position y-coordinate</param>
	/// <param name="sx">Size x-coordinate</param>
	/// <param name="sy">Size y-coordinate</param>
	/// <param name="bshow">Image object</param>
	/// <param name="cache">Use image cache</param>
	public void PutImage(int px,int py,int sx,int sy,Bitmap bshow,bool cache)
	{
		int num;
		int i;

		// Create
		MyImage image = new MyImage();
		image.page = state.page.number;
		// A coordinate of 0 means use the cursor, so an image cannot be placed at exactly 0.
		if(px == 0)
		{
			image.pdraw.X = state.cursor.pdraw.X;
		}
		else
		{
			image.pdraw.X = px;
		}
		if(py == 0)
		{
			image.pdraw.Y = state.cursor.pdraw.Y;
		}
		else
		{
			image.pdraw.Y = py;
		}
		image.sdraw.Width = sx;
		image.sdraw.Height = sy;

		// Compute CRC
		BitmapData locked = bshow.LockBits(new Rectangle(Point.Empty,bshow.Size),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
		int plen = bshow.Size.Width * bshow.Size.Height * 4;
		byte[] data = (byte[])Pointer.GetByte(locked.Scan0,plen);
		bshow.UnlockBits(locked);
		CRC16 enc = new CRC16();
		enc.Start();
		enc.DoData(data,plen);
		enc.Stop();

		// Check for dup CRC
		for(num=images.Count,i=0;i<num;i++)
		{
			// The loop does not stop, so the last entry with an equal CRC becomes the reference.
			// Only entries that own a bitmap get a crc set.
			if(((MyImage)images[i]).crc == enc.CRC)
			{
				image.refer = i;
			}
		}

		// Copy image data
		if(image.refer == -1)
		{
			image.crc = enc.CRC;
			image.cache = cache;
			image.bshow = bshow;
		}

		// Save
		images.Add(image);
		state.page.Dirty(image.page,2);
	}

	/// <summary>
	/// Delete a page
	/// </summary>
	/// <param name="pnum">Page number * sign(1=delete,-1=reset)</param>
	public void Delete(int pnum)
	{
		// A positive pnum deletes that page. A negative pnum keeps only that page and makes it
		// page 1.
		int n = Math.Abs(pnum);
		if(n < 1 || n > state.page.total)
		{
			throw new Exception("Library.Canvas.Delete - Invalid page");
		}

		int num = images.Count;
		int k = num;
		// Walks backward so RemoveAt does not shift entries not yet visited.
		while(k > 0)
		{
			int item,j;
			k--;
			item = k;
			MyImage image = (MyImage)images[item];
			bool save = true;
			if(pnum > 0)
			{
				if(image.page == n)
				{
					save = false;
				}
				else if(image.page > n)
				{
					image.page--;
				}
			}
			else
			{
				if(image.page == n)
				{
					image.page = 1;
				}
				else
				{
					save = false;
				}
			}

			if(save == false)
			{
				int refer = -1;
				// When an owning image is removed, the first later entry that referred to it takes
				// over its bitmap, crc and cache. Other referrers then point at that entry by its
				// index after the removal, and references past the removed index drop by one.
				for(j=k;j<num;j++)
				{
					MyImage test = (MyImage)images[j];
					if(test.refer == item)
					{
						test.refer = refer;
						if(refer == -1)
						{
							test.crc = image.crc;
							test.cache = image.cache;
							test.bshow = image.bshow;
							refer = j - 1;
						}
					}
					else if(test.refer > item)
					{
						test.refer--;
					}
				}

				images.RemoveAt(item);
				num--;
			}
		}

		num = polys.Count;
		k = num;
		while(k > 0)
		{
			int item;
			k--;
			item = k;
			MyPoly poly = (MyPoly)polys[item];
			bool save = true;
			if(pnum > 0)
			{
				if(poly.page == n)
				{
					save = false;
				}
				else if(poly.page > n)
				{
					poly.page--;
				}
			}
			else
			{
				if(poly.page == n)
				{
					poly.page = 1;
				}
				else
				{
					save = false;
				}
			}

			if(save == false)
			{
				polys.RemoveAt(item);
				num--;
			}
		}

		num = lines.Count;
		k = num;
		while(k > 0)
		{
			int item;
			k--;
			item = k;
			MyLine line = (MyLine)lines[item];
			bool save = true;
			if(pnum > 0)
			{
				if(line.page == n)
				{
					save = false;
				}
				else if(line.page > n)
				{
					line.page--;
				}
			}
			else
			{
				if(line.page == n)
				{
					line.page = 1;
				}
				else
				{
					save = false;
				}
			}

			if(save == false)
			{
				lines.RemoveAt(item);
				num--;
			}
		}

		num = words.Count;
		k = num;
		while(k > 0)
		{
			int item;
			k--;
			item = k;
			MyWord word = (MyWord)words[item];
			bool save = true;
			if(pnum > 0)
			{
				if(word.page == n)
				{
					save = false;
				}
				else if(word.page > n)
				{
					word.page--;
				}
			}
			else
			{
				if(word.page == n)
				{
					word.page = 1;
				}
				else
				{
					save = false;
				}
			}

			if(save == false)
			{
				words.RemoveAt(item);
				num--;
			}
		}

		if(pnum > 0)
		{
			// Deleting the current page abandons the open line and re-homes the cursor on what is
			// now this page number.
			if(state.page.number == n)
			{
				state.chain.Reset();
				CursorHome();
			}
			else if(state.page.number > n)
			{
				state.page.number--;
			}
			state.page.total--;
		}
		else
		{
			int newp = 1;
			// If the kept page is not the current one, the cursor restarts at home on page 1, or
			// on page 2 when the current page came after it. This lets the next page follow the
			// kept one.
			if(state.page.number != n)
			{
				state.chain.Reset();
				CursorHome();
				if(state.page.number > n)
				{
					newp++;
				}
			}
			state.page.number = newp;
			state.page.total = 1;
		}
	}

	/// <summary>
	/// Draw page
	/// </summary>
	/// <param name="pnum">Page number</param>
	/// <returns>The bitmap that was drawn</returns>
	public Bitmap Draw(int pnum)
	{
		Bitmap bitmap = null;
		if(pnum < 1 || pnum > state.page.total)
		{
			throw new Exception("Library.Canvas.Draw - Invalid page");
		}
		bitmap = MakeBitmap(pnum);
		return bitmap;
	}

	/// <summary>
	/// Print page(s), with callback hook
	/// </summary>
	/// <param name="name">Printer name</param>
	public void Print(string name)
	{
		// Check
		if(device.name.Length == 0)
		{
			// Printing needs a canvas reset with a real printer name.
			throw new Exception("Library.Canvas.Print - Device unknown");
		}
		if(state.page.total == 0)
		{
			throw new Exception("Library.Canvas.Print - Empty");
		}

		Form active = Form.ActiveForm;
		Form progress = null;
		if(p_win == true)
		{
			progress = new FormCanvas(name,device.name);
			progress.Owner = active;
			progress.Visible = true;
			progress.Activate();
			// The owning form, if there is one, is disabled while printing so the user cannot act
			// on it. DoEvents lets the progress window paint first.
			if(active != null)
			{
				active.Enabled = false;
			}
			Application.DoEvents();
		}

		int pfrom = 1;
		int pto = state.page.total;
		MyPrint thread = new MyPrint(name,pfrom,pto,device.name,new CallbackPagePrint(PagePrint));
		try
		{
			thread.Print();
		}
		finally
		{
			if(p_win == true)
			{
				if(active != null)
				{
					active.Enabled = true;
					active.Activate();
				}
				progress.Visible = false;
				progress.Dispose();
			}
		}
	}

	/// <summary>
	/// Print (direct) page, with callback hook
	/// </summary>
	/// <param name="name">Printer name</param>
	/// <param name="pnum">Page number</param>
	public void Print(string name,int pnum)
	{
		// Check
		if(device.name.Length == 0)
		{
			throw new Exception("Library.Canvas.Print - Device unknown");
		}
		if(pnum < 1 || pnum > state.page.total)
		{
			throw new Exception("Library.Canvas.Print - Invalid page");
		}

		int pfrom = pnum;
		int pto = pnum;
		MyPrint thread = new MyPrint(name,pfrom,pto,device.name,new CallbackPagePrint(PagePrint));
		thread.Print();
	}

	/// <summary>
	/// Start a transaction
	/// </summary>
	public void TransStart()
	{
		MyTrans trans = new MyTrans();
		trans.num_images = images.Count;
		trans.num_polys = polys.Count;
		trans.num_lines = lines.Count;
		trans.num_words = words.Count;
		trans.num_fonts = fonts.Count;
		trans.state.Copy(state);
		stack.Push(trans);
	}

	/// <summary>
	/// Stop a transaction
	/// </summary>
	/// <param name="commit">True to commit else abort</param>
	public void TransStop(bool commit)
	{
		if(stack.Count == 0)
		{
			throw new Exception("Library.Canvas - Stack empty");
		}
		MyTrans trans = (MyTrans)stack.Pop();
		if(commit == false)
		{
			// Copy saved state
			state.Copy(trans.state);

			// Remove extra font(s)
			int num = fonts.Count;
			// Rollback truncates each list to its length when the transaction started, so only
			// items added since then are removed. Transactions nest through the stack.
			if(num > trans.num_fonts)
			{
				int i;
				for(i=num;i>trans.num_fonts;i--)
				{
					fonts.RemoveAt(i - 1);
				}
			}

			// Remove extra word(s)
			num = words.Count;
			if(num > trans.num_words)
			{
				int i;
				for(i=num;i>trans.num_words;i--)
				{
					words.RemoveAt(i - 1);
				}
			}

			// Remove extra line(s)
			num = lines.Count;
			if(num > trans.num_lines)
			{
				int i;
				for(i=num;i>trans.num_lines;i--)
				{
					lines.RemoveAt(i - 1);
				}
			}

			// Remove extra polygon(s)
			num = polys.Count;
			if(num > trans.num_polys)
			{
				int i;
				for(i=num;i>trans.num_polys;i--)
				{
					polys.RemoveAt(i - 1);
				}
			}

			// Remove extra image(s)
			num = images.Count;
			if(num > trans.num_images)
			{
				int i;
				for(i=num;i>trans.num_images;i--)
				{
					images.RemoveAt(i - 1);
				}
			}
		}
	}

	/// <summary>
	/// Load a CtrlPreview with Bitmap(s)
	/// </summary>
	/// <param name="preview">Control</param>
	public void ToPreview(CtrlPreview preview)
	{
		for(int pnum=1;pnum<=state.page.total;pnum++)
		{
			preview.Add(MakeBitmap(pnum));
		}
	}

	/// <summary>
	/// Save file using binary format
	/// </summary>
	/// <param name="fname">Filename</param>
	public void FileOut(string fname)
	{
		int num;
		int i;
		// File records are typed: 1 font, 2 word, 3 line, 4 polygon, 5 image and 0 end. Fonts are
		// written first because words refer to them by index.
		UTF8Encoding utf = new UTF8Encoding();
		FileStream file = new FileStream(fname,FileMode.Create,FileAccess.Write);

		// Write header
		CanvasHead head = new CanvasHead();
		head.Write(file);

		// Fonts
		num = fonts.Count;
		for(i=0;i<num;i++)
		{
			MyFont font = (MyFont)fonts[i];

			// Type
			ByteStream.PutByte(file,1);

			// Font name
			byte[] fdata = utf.GetBytes(font.name);
			int len = fdata.Length;
			// Lengths, pages and coordinates are written as 16-bit values, so values outside the
			// Int16 range do not read back the same.
			ByteStream.PutInt16(file,(short)len);
			file.Write(fdata,0,len);

			// Font size
			ByteStream.PutByte(file,(byte)font.size);

			// Font attribute
			byte fattr = 0;
			if(font.bold == true)
			{
				fattr |= 0x01;
			}
			if(font.under == true)
			{
				fattr |= 0x02;
			}
			if(font.italic == true)
			{
				fattr |= 0x04;
			}
			ByteStream.PutByte(file,fattr);
		}

		// Words
		num = words.Count;
		for(i=0;i<num;i++)
		{
			MyWord word = (MyWord)words[i];

			// Type
			ByteStream.PutByte(file,2);

			// Page number
			ByteStream.PutInt16(file,(short)word.page);

			// X,Y draw coordinates
			ByteStream.PutInt16(file,(short)word.pdraw.X);
			ByteStream.PutInt16(file,(short)word.pdraw.Y);

			// Font index
			ByteStream.PutByte(file,(byte)word.fnum);

			// Text color
			ByteStream.PutInt32(file,word.c_text.ToArgb());

			// Word text
			byte[] sdata = utf.GetBytes(word.text);
			int len = sdata.Length;
			ByteStream.PutInt16(file,(short)len);
			file.Write(sdata,0,len);
		}

		// Lines
		num = lines.Count;
		for(i=0;i<num;i++)
		{
			MyLine line = (MyLine)lines[i];

			// Type
			ByteStream.PutByte(file,3);

			// Page number
			ByteStream.PutInt16(file,(short)line.page);

			// A,B draw coordinates
			ByteStream.PutInt16(file,(short)line.a.X);
			ByteStream.PutInt16(file,(short)line.a.Y);
			ByteStream.PutInt16(file,(short)line.b.X);
			ByteStream.PutInt16(file,(short)line.b.Y);

			// Wide
			ByteStream.PutInt16(file,(short)line.wide);

			// Line color
			ByteStream.PutInt32(file,line.c_line.ToArgb());
		}

		// Polygons
		num = polys.Count;
		for(i=0;i<num;i++)
		{
			MyPoly poly = (MyPoly)polys[i];

			// Type
			ByteStream.PutByte(file,4);

			// Page number
			ByteStream.PutInt16(file,(short)poly.page);

			// Points count
			int pnum = poly.points.Length;
			ByteStream.PutInt16(file,(short)pnum);

			// X,Y draw coordinates
			for(int k=0;k<pnum;k++)
			{
				ByteStream.PutInt16(file,(short)poly.points[k].X);
				ByteStream.PutInt16(file,(short)poly.points[k].Y);
			}

			// Wide
			ByteStream.PutInt16(file,(short)poly.wide);

			// Attribute
			byte pattr = 0;
			if(poly.d_line == true)
			{
				pattr |= 0x01;
			}
			if(poly.d_fill == true)
			{
				pattr |= 0x02;
			}
			ByteStream.PutByte(file,pattr);

			// Line color
			ByteStream.PutInt32(file,poly.c_line.ToArgb());

			// Fill color
			ByteStream.PutInt32(file,poly.c_fill.ToArgb());
		}

		// Images
		num = images.Count;
		for(i=0;i<num;i++)
		{
			int refer;
			MyImage image = (MyImage)images[i];

			// Type
			ByteStream.PutByte(file,5);

			// Page number
			ByteStream.PutInt16(file,(short)image.page);

			// X,Y draw coordinates
			ByteStream.PutInt16(file,(short)image.pdraw.X);
			ByteStream.PutInt16(file,(short)image.pdraw.Y);

			// Width,Height (draw)
			ByteStream.PutInt16(file,(short)image.sdraw.Width);
			ByteStream.PutInt16(file,(short)image.sdraw.Height);

			refer = image.refer;
			if(refer != -1)
			{
				// Same as other
				ByteStream.PutByte(file,0);
				ByteStream.PutInt16(file,(short)refer);
			}
			else
			{
				// Write image data
				byte[] idata = null;
				ByteStream.PutByte(file,1);
				// Encoded bytes are read from the cache when possible. Otherwise they are encoded
				// through a temp file and then stored in the cache under the CRC and type.
				if(image.CacheValid == true)
				{
					idata = CacheIn(image.CacheFile(i_type));
				}
				if(idata == null)
				{
					// Copy data to temp
					string fimage = Path.GetTempFileName();
					switch(i_type)
					{
					case "BMP":
						image.bshow.Save(fimage,ImageFormat.Bmp);
						break;
					case "GIF":
						image.bshow.Save(fimage,ImageFormat.Gif);
						break;
					case "JPEG":
						image.bshow.Save(fimage,ImageFormat.Jpeg);
						break;
					case "TIFF":
						image.bshow.Save(fimage,ImageFormat.Tiff);
						break;
					}

					// Read image stream
					FileStream temp = new FileStream(fimage,FileMode.Open,FileAccess.Read);
					int numb = (int)temp.Length;
					idata = new byte[numb];
					temp.Read(idata,0,numb);
					temp.Close();

					// Erase temp
					File.Delete(fimage);

					// Save image data
					if(image.CacheValid == true)
					{
						CacheOut(image.CacheFile(i_type),idata);
					}
				}

				// Write to stream
				ByteStream.PutInt32(file,idata.Length);
				file.Write(idata,0,idata.Length);
			}
		}

		// Write end of data
		ByteStream.PutByte(file,0);

		// Close
		file.Close();
	}

	/// <summary>
	/// Load file using binary format
	/// </summary>
	/// <param name="fname">Filename</param>
	public void FileIn(string fname)
	{
		if(File.Exists(fname) == true)
		{
			bool run;
			UTF8Encoding utf = new UTF8Encoding();
			FileStream file = new FileStream(fname,FileMode.Open,FileAccess.Read);

			// Read header
			CanvasHead head = new CanvasHead();
			head.Test(file);

			// Read
			int poff = state.page.total;
			ArrayList foffset = new ArrayList();
			int imagefrom = images.Count;
			run = true;
			do
			{
				byte code = ByteStream.GetByte(file);
				switch(code)
				{
				case 0:	// EOF
					run = false;
					break;
				case 1:	// Font
					{
						int len = ByteStream.GetInt16(file);
						CheckLength(file,len);
						byte[] fdata = new byte[len];
						file.Read(fdata,0,len);
						string face = utf.GetString(fdata,0,len);
						int fsize = ByteStream.GetByte(file);
						byte fattr = ByteStream.GetByte(file);
						bool bold = (fattr & 0x01) == 0x01;
						bool under = (fattr & 0x02) == 0x02;
						bool italic = (fattr & 0x04) == 0x04;
						// Maps the file's font index to this canvas's font index, because LoadFont
						// reuses matching fonts.
						foffset.Add(LoadFont(face,fsize,bold,under,italic));
					}
					break;
				case 2:	// Word
					{
						MyWord word = new MyWord();
						word.page = CheckPage(poff,ByteStream.GetInt16(file));
						word.pdraw.X = ByteStream.GetInt16(file);
						word.pdraw.Y = ByteStream.GetInt16(file);
						int fentry = ByteStream.GetByte(file);
						if(fentry >= foffset.Count)
						{
							throw new Exception("Library.Canvas - Invalid font index in file");
						}
						word.fnum = (int)foffset[fentry];
						word.c_text = Color.FromArgb(ByteStream.GetInt32(file));
						int len = ByteStream.GetInt16(file);
						CheckLength(file,len);
						byte[] sdata = new byte[len];
						file.Read(sdata,0,len);
						word.text = utf.GetString(sdata,0,len);
						words.Add(word);
						state.page.Dirty(word.page,ColorTest(word.c_text));
					}
					break;
				case 3:	// Line
					{
						MyLine line = new MyLine();
						line.page = CheckPage(poff,ByteStream.GetInt16(file));
						line.a.X = ByteStream.GetInt16(file);
						line.a.Y = ByteStream.GetInt16(file);
						line.b.X = ByteStream.GetInt16(file);
						line.b.Y = ByteStream.GetInt16(file);
						line.wide = ByteStream.GetInt16(file);
						line.c_line = Color.FromArgb(ByteStream.GetInt32(file));
						lines.Add(line);
						state.page.Dirty(line.page,ColorTest(line.c_line));
					}
					break;
				case 4:	// Polygon
					{
						MyPoly poly = new MyPoly();
						poly.page = CheckPage(poff,ByteStream.GetInt16(file));
						int len = ByteStream.GetInt16(file);
						CheckLength(file,len);
						poly.points = new Point[len];
						for(int i=0;i<len;i++)
						{
							poly.points[i].X = ByteStream.GetInt16(file);
							poly.points[i].Y = ByteStream.GetInt16(file);
						}
						poly.wide = ByteStream.GetInt16(file);
						byte attr = ByteStream.GetByte(file);
						if((attr & 0x01) == 0x01)
						{
							poly.d_line = true;
						}
						if((attr & 0x02) == 0x02)
						{
							poly.d_fill = true;
						}
						poly.c_line = Color.FromArgb(ByteStream.GetInt32(file));
						poly.c_fill = Color.FromArgb(ByteStream.GetInt32(file));
						polys.Add(poly);
						if(poly.d_line == true)
						{
							state.page.Dirty(poly.page,ColorTest(poly.c_line));
						}
						if(poly.d_fill == true)
						{
							state.page.Dirty(poly.page,ColorTest(poly.c_fill));
						}
					}
					break;
				case 5:	// Image
					{
						MyImage image = new MyImage();
						image.page = CheckPage(poff,ByteStream.GetInt16(file));
						image.pdraw.X = ByteStream.GetInt16(file);
						image.pdraw.Y = ByteStream.GetInt16(file);
						image.sdraw.Width = ByteStream.GetInt16(file);
						image.sdraw.Height = ByteStream.GetInt16(file);
						code = ByteStream.GetByte(file);
						switch(code)
						{
						case 0:	// Same
							{
								// Image references in the file are relative to its first image, so
								// they are shifted by the number of images already held. They must
								// point at an image already read.
								int refer = imagefrom + ByteStream.GetInt16(file);
								if(refer < imagefrom || refer >= images.Count)
								{
									throw new Exception("Library.Canvas - Invalid image reference in file");
								}
								image.refer = refer;
							}
							break;
						case 1:	// Copy
							{
								int ilen = ByteStream.GetInt32(file);
								CheckLength(file,ilen);
								byte[] idata = new byte[ilen];
								file.Read(idata,0,ilen);
								string iname = Path.GetTempFileName();
								FileStream temp = new FileStream(iname,FileMode.Create,FileAccess.Write);
								temp.Write(idata,0,ilen);
								temp.Close();
								image.bshow = Picture.SafeLoad(iname);
								File.Delete(iname);
							}
							break;
						}
						images.Add(image);
						state.page.Dirty(image.page,2);
					}
					break;
				}
			} while(run == true);
			file.Close();
		}
		else
		{
			throw new Exception("Library.Canvas - File \"" + fname + "\" not found");
		}
	}

	/// <summary>
	/// Import from another Canvas
	/// </summary>
	/// <param name="c">Source</param>
	public void Import(Canvas c)
	{
		int num,i;
		int poff = state.page.total;
		ArrayList ffrom = new ArrayList();
		int imgfrom = images.Count;

		// Import fonts
		num = c.fonts.Count;
		for(i=0;i<num;i++)
		{
			MyFont font = (MyFont)c.fonts[i];
			ffrom.Add(LoadFont(font.name,font.size,font.bold,font.under,font.italic));
		}

		// Import words
		num = c.words.Count;
		for(i=0;i<num;i++)
		{
			MyWord word = ((MyWord)c.words[i]).Clone();
			word.page += poff;
			// Font indexes are remapped to the fonts loaded into this canvas.
			word.fnum = (int)ffrom[word.fnum];
			words.Add(word);
			state.page.Dirty(word.page,ColorTest(word.c_text));
		}

		// Import lines
		num = c.lines.Count;
		for(i=0;i<num;i++)
		{
			MyLine line = ((MyLine)c.lines[i]).Clone();
			line.page += poff;
			lines.Add(line);
			state.page.Dirty(line.page,ColorTest(line.c_line));
		}

		// Import polygons
		num = c.polys.Count;
		for(i=0;i<num;i++)
		{
			MyPoly poly = ((MyPoly)c.polys[i]).Clone();
			poly.page += poff;
			polys.Add(poly);
			if(poly.d_line == true)
			{
				state.page.Dirty(poly.page,ColorTest(poly.c_line));
			}
			if(poly.d_fill == true)
			{
				state.page.Dirty(poly.page,ColorTest(poly.c_fill));
			}
		}

		// Import images
		num = c.images.Count;
		for(i=0;i<num;i++)
		{
			MyImage image = ((MyImage)c.images[i]).Clone();
			image.page += poff;
			if(image.refer != -1)
			{
				int refer = image.refer + imgfrom;
				MyImage next = (MyImage)images[refer];
				// A reference that lands on an entry which is itself a reference is followed one
				// step to that entry's owner.
				if(next.refer != -1)
				{
					refer = next.refer;
				}
				image.refer = refer;
			}
			else if(image.crc != 0)
			{
				// An imported image whose CRC matches an image already held becomes a reference to
				// it, and its own bitmap is dropped.
				for(int k=0;k<imgfrom;k++)
				{
					if(((MyImage)images[k]).crc == image.crc)
					{
						image.refer = k;
						image.crc = 0;
						image.cache = false;
						image.bshow = null;
						break;
					}
				}
			}
			images.Add(image);
			state.page.Dirty(image.page,2);
		}
	}

	/// <summary>
	/// Export to Adobe Acrobat (PDF) using version 1.1, with LZW encoded images
	/// </summary>
	/// <param name="fname">Filename</param>
	public void ExportToPDF(string fname)
	{
		int num,i,j;
		FileStream file = new FileStream(fname,FileMode.Create,FileAccess.Write);
		string title = fname.Substring(fname.LastIndexOf('\\') + 1);

		int size = 0;
		ArrayList offset = new ArrayList();
		int obj_info;
		int obj_font;
		int obj_image;
		int obj_resource;
		int obj_catalog;
		int obj_page;
		// Converts twips to PDF points at 72 per inch; for example, 12240 twips * 72 / 1440 = 612
		// points.
		int width = this.device.page.area.Width * 72 / 1440;
		int height = this.device.page.area.Height * 72 / 1440;

		ArrayList iwide = new ArrayList();
		ArrayList fonts = new ArrayList();
		fonts.Add(new PDF_Font("Times-Roman"));
		fonts.Add(new PDF_Font("Times-Bold"));
		fonts.Add(new PDF_Font("Times-Italic"));
		fonts.Add(new PDF_Font("Times-BoldItalic"));
		fonts.Add(new PDF_Font("Helvetica"));
		fonts.Add(new PDF_Font("Helvetica-Bold"));
		fonts.Add(new PDF_Font("Helvetica-Oblique"));
		fonts.Add(new PDF_Font("Helvetica-BoldOblique"));
		fonts.Add(new PDF_Font("Courier"));
		fonts.Add(new PDF_Font("Courier-Bold"));
		fonts.Add(new PDF_Font("Courier-Oblique"));
		fonts.Add(new PDF_Font("Courier-BoldOblique"));
		ArrayList find = new ArrayList();

		// Start Acrobat
		size += WriteString(file,"%PDF-1.1\r\n");

		// Write Info
		offset.Add(size);
		size += WriteString(file,offset.Count + " 0 obj\r\n<<\r\n");
		size += WriteString(file,"  /Title (" + title + ")\r\n");
		size += WriteString(file,"  /Creator (Canvas Version 1.0)\r\n");
		size += WriteString(file,"  /Producer (Copyright 2003, 2004 Contoso Labs)\r\n");
		size += WriteString(file,"  /CreationDate (D:" + DateTime.Now.ToString("yyyyMMddHHmmss") + ")\r\n");
		size += WriteString(file,">>\r\nendobj\r\n");
		obj_info = offset.Count;

		// Write objects: fonts
		num = this.fonts.Count;
		for(i=0;i<num;i++)
		{
			MyFont font = (MyFont)this.fonts[i];

			// Look approved name
			int entry = 0;
			if(font.name.IndexOf("Arial") != -1 
			|| font.name.IndexOf("Sans") != -1)
			{
				entry = 4;
			}
			else if(font.name.IndexOf("Courier") != -1)
			{
				entry = 8;
			}

			if(font.bold == true)
			{
				entry++;
			}
			if(font.italic == true)
			{
				entry += 2;
			}
			find.Add(entry);

			PDF_Font test = (PDF_Font)fonts[entry];
			test.f_ref = true;
		}
		obj_font = offset.Count;
		num = fonts.Count;
		for(i=0;i<num;i++)
		{
			PDF_Font font = (PDF_Font)fonts[i];
			if(font.f_ref == true)
			{
				offset.Add(size);
				size += WriteString(file,offset.Count + " 0 obj\r\n<<\r\n");
				size += WriteString(file,"  /Type /Font\r\n");
				size += WriteString(file,"  /Subtype /Type1\r\n");
				size += WriteString(file,"  /BaseFont /" + font.f_name + "\r\n");
				size += WriteString(file,">>\r\nendobj\r\n");
			}
		}

		// Write objects: images
		obj_image = offset.Count;
		num = images.Count;
		for(i=0;i<num;i++)
		{
			// Validate
			MyImage image = (MyImage)images[i];
			Bitmap bitmap = image.bshow;
			if(bitmap != null)
			{
				// Get bitmap
				int iwidth = bitmap.Size.Width;
				int iheight = bitmap.Size.Height;
				byte[] data = null;
				if(image.CacheValid == true)
				{
					// Get from cache
					data = CacheIn(image.CacheFile("PDF"));
				}
				if(data == null)
				{
					// Convert
					BitmapData locked = bitmap.LockBits(new Rectangle(Point.Empty,bitmap.Size),ImageLockMode.ReadOnly,PixelFormat.Format32bppArgb);
					int total = iwidth * iheight;
					int[] pixels = (int[])Pointer.GetInt32(locked.Scan0,total);
					image.bshow.UnlockBits(locked);

					// Reduce to 24-bit
					PDF_Table table = new PDF_Table();
					PDF_Bits out_bits = new PDF_Bits();
					int input_bits = 0;
					int scope = 0;
					// Encoding starts at 9 bits and writes a clear code first, so the stream opens
					// with a known table state.
					input_bits = 9;
					scope = table.c_cc;
					out_bits.Data(input_bits,scope);
					string inbyte = string.Empty;
					string nstr = string.Empty;
					int outb = 0;
					for(j=0;j<total;j++)
					{
						int impixel = pixels[j];
						for(int p=0;p<3;p++)
						{
							// Pulls red, green and blue from the 32-bit ARGB pixel by shifting 16,
							// 8 and then 0 bits, so alpha is dropped. Each pixel feeds three bytes
							// to the encoder in RGB order, which is what /DeviceRGB with 8 bits
							// per component expects.
							byte impixb = (byte)(impixel >> ((2 - p) * 8) & 0xFF);
							string impix = new string((char)impixb,1);
							nstr = inbyte + impix;
							int index = table.Find(nstr);
							if(index == -1)
							{
								index = impixb;
								inbyte = impix;
								scope = outb;
								out_bits.Data(input_bits,scope);
								table.Add(nstr);
								// LZW code width grows by one bit once the table holds 2^bits
								// entries; for example, at 512 entries the width goes from 9 to 10
								// bits. At the 12-bit limit a clear code is emitted at the old
								// width, the table is rebuilt and the width drops back to 9. The
								// decoder relies on this exact schedule.
								if(table.snum == (1 << input_bits))
								{
									if(input_bits == 12)
									{
										scope = table.c_cc;
										out_bits.Data(input_bits,scope);
										table.Init();
										input_bits = 9;
									}
									else
									{
										input_bits++;
									}
								}
							}
							else
							{
								inbyte = nstr;
							}
							outb = index;
						}
					}
					// Flushes the code for the last pending string, then writes the
					// end-of-information code. Without both, the final pixels would be lost.
					scope = outb;
					out_bits.Data(input_bits,scope);
					scope = table.c_eoi;
					out_bits.Data(input_bits,scope);
					data = out_bits.Get();

					// Save to cache
					if(image.CacheValid == true)
					{
						CacheOut(image.CacheFile("PDF"),data);
					}
				}

				offset.Add(size);
				size += WriteString(file,offset.Count + " 0 obj\r\n<<\r\n");
				size += WriteString(file,"  /Type /XObject\r\n");
				size += WriteString(file,"  /Subtype /Image\r\n");
				size += WriteString(file,"  /Width " + iwidth + "\r\n");
				size += WriteString(file,"  /Height " + iheight + "\r\n");
				size += WriteString(file,"  /BitsPerComponent 8\r\n");
				size += WriteString(file,"  /ColorSpace /DeviceRGB\r\n");
				size += WriteString(file,"  /Length " + data.Length + "\r\n");
				size += WriteString(file,"  /Filter /LZWDecode\r\n");
				size += WriteString(file,">>\r\nstream\r\n");
				file.Write(data,0,data.Length);
				size += data.Length;
				size += WriteString(file,"\r\nendstream\r\nendobj\r\n");
				// Stores a 1-based image slot for each entry that owns a bitmap, and 0 for entries
				// without one. An entry's XObject number is obj_image plus this slot, and its
				// resource name is /I(slot-1).
				iwide.Add(offset.Count - obj_image);
			}
			else
			{
				iwide.Add(0);
			}
		}

		// Write resources
		offset.Add(size);
		size += WriteString(file,offset.Count + " 0 obj\r\n<<\r\n");
		size += WriteString(file,"  /Font\r\n  <<\r\n");
		num = fonts.Count;
		for(i=0;i<num;i++)
		{
			PDF_Font font = (PDF_Font)fonts[i];
			if(font.f_ref == true)
			{
				// Referenced fonts were written in table order starting after obj_font, so
				// counting up again here pairs each /F name with its object number. /F uses the
				// table index, which is the same value stored in find.
				obj_font++;
				size += WriteString(file,"    /F" + i + " " + obj_font + " 0 R\r\n");
			}
		}
		size += WriteString(file,"  >>\r\n");
		num = images.Count;
		if(num > 0)
		{
			size += WriteString(file,"  /XObject\r\n  <<\r\n");
			for(i=0;i<num;i++)
			{
				int front = (int)iwide[i];
				if(front > 0)
				{
					size += WriteString(file,"    /I" + (front - 1) + " " + (obj_image + front) + " 0 R\r\n");
				}
			}
			size += WriteString(file,"  >>\r\n");
		}
		size += WriteString(file,">>\r\nendobj\r\n");
		obj_resource = offset.Count;

		// Write catalog
		offset.Add(size);
		size += WriteString(file,offset.Count + " 0 obj\r\n<<\r\n");
		size += WriteString(file,"  /Type /Catalog\r\n");
		// The Pages object is written straight after the catalog, so its number is one more than
		// the catalog's.
		j = offset.Count + 1;
		size += WriteString(file,"  /Pages " + j + " 0 R\r\n");
		size += WriteString(file,">>\r\nendobj\r\n");
		obj_catalog = offset.Count;

		// Write pages
		offset.Add(size);
		size += WriteString(file,offset.Count + " 0 obj\r\n<<\r\n");
		size += WriteString(file,"  /Type /Pages\r\n");
		size += WriteString(file,"  /Kids\r\n  [\r\n");
		for(int d=1;d<=state.page.total;d++)
		{
			// Each page writes two objects after the Pages node, a content stream and then the
			// page. Page d is therefore object (Pages number + 2*d); for example, with Pages at
			// 10, page 1 is 12 and page 2 is 14.
			j = offset.Count + (d * 2);
			size += WriteString(file,"    " + j + " 0 R\r\n");
		}
		size += WriteString(file,"  ]\r\n");
		size += WriteString(file,"  /Count " + state.page.total + "\r\n");
		size += WriteString(file,"  /Resources " + obj_resource + " 0 R\r\n");
		size += WriteString(file,"  /MediaBox [ 0 0 " + width + " " + height + " ]\r\n");
		size += WriteString(file,">>\r\nendobj\r\n");
		obj_page = offset.Count;

		for(int d=1;d<=state.page.total;d++)
		{
			// Stroke and fill colors are only emitted when they change. They start as black to
			// match the PDF default graphics state.
			Color l = Color.Black;
			Color f = Color.Black;
			string sdraw = string.Empty;

			// Images
			num = images.Count;
			for(i=0;i<num;i++)
			{
				MyImage image = (MyImage)images[i];
				if(image.page == d)
				{
					int isdx = image.sdraw.Width * 72 / 1440;
					int isdy = image.sdraw.Height * 72 / 1440;
					int ipdx = image.pdraw.X * 72 / 1440;
					// PDF's origin is at the bottom left, so y is flipped against the page height
					// and the image height is subtracted to place its lower edge.
					int ipdy = height - (image.pdraw.Y * 72 / 1440) - isdy;
					int islot = (int)iwide[i];
					j = image.refer;
					if(j != -1)
					{
						// A referring entry has no bitmap of its own, so it uses the slot of the
						// entry it points at. That makes both draw the same XObject.
						islot = (int)iwide[j];
					}
					if(islot > 0)
					{
						sdraw += "q\r\n  " + isdx +" 0 0 " + isdy + " " + ipdx + " " + ipdy + " cm\r\n  /I" + (islot - 1) + " Do\r\nQ\r\n";
					}
				}
			}

			// Polygons
			num = polys.Count;
			for(i=0;i<num;i++)
			{
				MyPoly poly = (MyPoly)polys[i];
				if(poly.page == d)
				{
					// Convert
					if(poly.d_line == true && l.Equals(poly.c_line) == false)
					{
						l = poly.c_line;
						sdraw += " " + TextForm.SetReal((decimal)l.R / 255,2)
						+ " " + TextForm.SetReal((decimal)l.G / 255,2)
						+ " " + TextForm.SetReal((decimal)l.B / 255,2)
						+ " RG";
					}
					if(poly.d_fill == true && f.Equals(poly.c_fill) == false)
					{
						f = poly.c_fill;
						sdraw += " " + TextForm.SetReal((decimal)f.R / 255,2)
						+ " " + TextForm.SetReal((decimal)f.G / 255,2)
						+ " " + TextForm.SetReal((decimal)f.B / 255,2)
						+ " rg";
					}

					int wide = poly.wide * 72 / 1440;
					if(wide < 1)
					{
						wide = 1;
					}
					sdraw += " " + wide + ".0 w";

					int fpnum = poly.points.Length;
					for(j=0;j<fpnum;j++)
					{
						int fx = poly.points[j].X * 72 / 1440;
						int fy = height - (poly.points[j].Y * 72 / 1440);
						if(j == 0)
						{
							sdraw += " " + fx + " " + fy + " m";
						}
						else
						{
							sdraw += " " + fx + " " + fy + " l";
						}
					}
					sdraw += " h";
					if(poly.d_fill == true)
					{
						if(poly.d_line == true)
						{
							sdraw += " B";
						}
						else
						{
							sdraw += " f";
						}
					}
					else if(poly.d_line == true)
					{
						sdraw += " S";
					}
					sdraw += "\r\n";
				}
			}

			// Lines
			num = lines.Count;
			for(i=0;i<num;i++)
			{
				MyLine line = (MyLine)lines[i];
				if(line.page == d)
				{
					// Convert
					if(l.Equals(line.c_line) == false)
					{
						l = line.c_line;
						sdraw += " " + TextForm.SetReal((decimal)l.R / 255,2)
						+ " " + TextForm.SetReal((decimal)l.G / 255,2)
						+ " " + TextForm.SetReal((decimal)l.B / 255,2)
						+ " RG";
					}
					int x1 = line.a.X * 72 / 1440;
					int y1 = height - (line.a.Y * 72 / 1440);
					int x2 = line.b.X * 72 / 1440;
					int y2 = height - (line.b.Y * 72 / 1440);
					int wide = line.wide * 72 / 1440;
					if(wide < 1)
					{
						wide = 1;
					}
					sdraw += " " + wide + ".0 w "
					+ x1 + " " + y1 + " m "
					+ x2 + " " + y2 + " l S\r\n";
				}
			}

			// Text
			sdraw += "BT\r\n";
			int font_index = -1;
			int font_size = 0;
			int prex = 0;
			int prey = 0;
			num = words.Count;
			for(i=0;i<num;i++)
			{
				MyWord word = (MyWord)words[i];
				if(word.page == d)
				{
					// Convert
					if(f.Equals(word.c_text) == false)
					{
						f = word.c_text;
						sdraw += " " + TextForm.SetReal((decimal)f.R / 255,2)
						+ " " + TextForm.SetReal((decimal)f.G / 255,2)
						+ " " + TextForm.SetReal((decimal)f.B / 255,2)
						+ " rg";
					}
					if(font_index != word.fnum)
					{
						font_index = word.fnum;
						font_size = ((MyFont)this.fonts[font_index]).size;
						// The font is scaled to 0.935 of its point size when used in the PDF; for
						// example, 12 pt becomes 11.2.
						decimal tfont_size = font_size * 0.935m;
						sdraw += " /F" + find[font_index] + " " + TextForm.SetReal(tfont_size,1) + " Tf";
					}
					string sword = word.text;
					// Backslash is escaped before the parentheses. In the other order, the
					// backslashes added for the parentheses would be escaped a second time.
					sword = sword.Replace("\\","\\\\");
					sword = sword.Replace("(","\\(");
					sword = sword.Replace(")","\\)");
					int ipdx = word.pdraw.X * 72 / 1440;
					// Text y is flipped and lowered by roughly the font size, because Td positions
					// the baseline while word.pdraw is the top of the word.
					int ipdy = height - (word.pdraw.Y * 72 / 1440) - (font_size - 1);
					if(prey != ipdy && prey != 0)
					{
						sdraw += "\r\n";
					}
					// Td moves relative to the previous text position inside BT, so the offsets
					// from the last word are written, not absolute coordinates.
					sdraw += " " + (ipdx - prex) + " " + (ipdy - prey) + " Td (" + sword + ") Tj";
					prex = ipdx;
					prey = ipdy;
				}
			}
			sdraw += "\r\nET\r\n";
			offset.Add(size);
			size += WriteString(file,offset.Count + " 0 obj\r\n");
			// /Length counts chars. WriteString emits one byte per char, so this equals the byte
			// length only while every char is below 256.
			size += WriteString(file,"  << /Length " + sdraw.Length + " >>\r\n");
			size += WriteString(file,"stream\r\n" + sdraw + "\r\nendstream\r\n");
			size += WriteString(file,"endobj\r\n");

			// Write page
			offset.Add(size);
			size += WriteString(file,offset.Count + " 0 obj\r\n<<\r\n");
			size += WriteString(file,"  /Type /Page\r\n");
			size += WriteString(file,"  /Parent " + obj_page + " 0 R\r\n");
			// The content stream was added just before this page object, so it sits one number
			// lower.
			j = offset.Count - 1;
			size += WriteString(file,"  /Contents " + j + " 0 R\r\n");
			size += WriteString(file,">>\r\nendobj\r\n");
		}

		// Write x-ref
		int offset_start = size;
		num = offset.Count;
		// Cross-reference entries are fixed 10-digit byte offsets. Entry 0 is the free head with
		// generation 65535, so the table size is the object count plus one.
		size += WriteString(file,"xref\r\n0 " + (num + 1) + "\r\n" + PadInteger(0,10,true) + " 65535 f\r\n");
		for(i=0;i<num;i++)
		{
			size += WriteString(file,PadInteger((int)offset[i],10,true) + " 00000 n\r\n");
		}

		// Write trailer
		size += WriteString(file,"trailer\r\n<<\r\n");
		size += WriteString(file,"  /Size " + (num + 1) + "\r\n");
		size += WriteString(file,"  /Info " + obj_info + " 0 R\r\n");
		size += WriteString(file,"  /Root " + obj_catalog + " 0 R\r\n");
		size += WriteString(file,">>\r\nstartxref\r\n" + offset_start + "\r\n");
		size += WriteString(file,"%%EOF\r\n");
		file.Close();
	}

	// Private functions

	/// <summary>
	/// Pad an integer to a fixed width
	/// </summary>
	/// <param name="n">Number</param>
	/// <param name="p">Width</param>
	/// <param name="zero">Pad with zeros else spaces</param>
	/// <returns>Text</returns>
	private string PadInteger(int n,int p,bool zero)
	{
		string text = n.ToString();
		int len = text.Length;
		if(len < p)
		{
			char pad = ' ';
			if(zero == true)
			{
				pad = '0';
			}
			text = new string(pad,p - len) + text;
		}
		return text;
	}

	/// <summary>
	/// Check a length read from a file against the data remaining
	/// </summary>
	/// <param name="f">File</param>
	/// <param name="len">Length</param>
	private void CheckLength(FileStream f,int len)
	{
		// A length must be non-negative and no longer than the bytes left in the file, so a bad
		// count fails before any allocation.
		if(len < 0 || len > f.Length - f.Position)
		{
			throw new Exception("Library.Canvas - Invalid length in file");
		}
	}

	/// <summary>
	/// Check a page number read from a file
	/// </summary>
	/// <param name="poff">Page offset</param>
	/// <param name="p">Page number in file</param>
	/// <returns>Page number</returns>
	private int CheckPage(int poff,int p)
	{
		if(p < 1)
		{
			throw new Exception("Library.Canvas - Invalid page in file");
		}
		return poff + p;
	}

	/// <summary>
	/// Write a string as single bytes
	/// </summary>
	/// <param name="f">File</param>
	/// <param name="t">Text</param>
	/// <returns>Number of bytes written</returns>
	private int WriteString(FileStream f,string t)
	{
		int len = t.Length;
		if(len > 0)
		{
			byte[] data = new byte[len];
			for(int i=0;i<len;i++)
			{
				data[i] = (byte)t[i];
			}
			f.Write(data,0,len);
		}
		return len;
	}

	/// <summary>
	/// Print a page
	/// </summary>
	/// <param name="pnum">Page number</param>
	/// <param name="g">Graphics destination</param>
	/// <returns>True to abort</returns>
	private bool PagePrint(int pnum,Graphics g)
	{
		bool abort = false;
		int num;
		int i;

		// Center paper on device
		g.ResetTransform();
		// Centers the paper on the printable area. Paper twips are converted to device pixels
		// before subtracting from the visible bounds. Mono's printer graphics has empty bounds,
		// and its page starts at the paper's corner.
		if(!g.VisibleClipBounds.IsEmpty)
			g.TranslateTransform((g.VisibleClipBounds.Width - device.paper.area.Width * device.paper.print.Width / 1440) / 2f,(g.VisibleClipBounds.Height - device.paper.area.Height * device.paper.print.Height / 1440) / 2f);

		// Images
		num = images.Count;
		for(i=0;i<num;i++)
		{
			MyImage image = (MyImage)images[i];
			if(image.page == pnum)
			{
				Bitmap bshow = image.bshow;
				int refer = image.refer;
				if(refer != -1)
				{
					bshow = ((MyImage)images[refer]).bshow;
				}
				if(bshow != null)
				{
					Rectangle rect = new Rectangle(image.pdraw.X * device.page.print.Width / 1440,image.pdraw.Y * device.page.print.Height / 1440,image.sdraw.Width * device.page.print.Width / 1440,image.sdraw.Height * device.page.print.Height / 1440);
					if(rect.Width > 0 && rect.Height > 0)
					{
						g.DrawImage(bshow,rect);
					}
				}
			}
		}

		// Polygons
		num = polys.Count;
		for(i=0;i<num;i++)
		{
			MyPoly poly = (MyPoly)polys[i];
			if(poly.page == pnum)
			{
				int pcount = poly.points.Length;
				Point[] points = new Point[pcount];
				for(int k=0;k<pcount;k++)
				{
					points[k].X = poly.points[k].X * device.page.print.Width / 1440;
					points[k].Y = poly.points[k].Y * device.page.print.Height / 1440;
				}
				// Pen width scales with vertical resolution and is at least 1 pixel, so thin lines
				// stay visible.
				int wide = poly.wide * device.page.print.Height / 1440;
				if(wide < 1)
				{
					wide = 1;
				}
				if(poly.d_fill == true)
				{
					Brush brush = new SolidBrush(poly.c_fill);
					g.FillPolygon(brush,points);
					brush.Dispose();
				}
				if(poly.d_line == true)
				{
					Pen pen = new Pen(poly.c_line,wide);
					g.DrawPolygon(pen,points);
					pen.Dispose();
				}
			}
		}

		// Lines
		num = lines.Count;
		for(i=0;i<num;i++)
		{
			MyLine line = (MyLine)lines[i];
			if(line.page == pnum)
			{
				int x1 = line.a.X * device.page.print.Width / 1440;
				int y1 = line.a.Y * device.page.print.Height / 1440;
				int x2 = line.b.X * device.page.print.Width / 1440;
				int y2 = line.b.Y * device.page.print.Height / 1440;
				int wide = line.wide * device.page.print.Height / 1440;
				if(wide < 1)
				{
					wide = 1;
				}
				Pen pen = new Pen(line.c_line,wide);
				g.DrawLine(pen,x1,y1,x2,y2);
				pen.Dispose();
			}
		}

		// Words
		num = words.Count;
		for(i=0;i<num;i++)
		{
			MyWord word = (MyWord)words[i];
			if(word.page == pnum)
			{
				MyFont font = (MyFont)fonts[word.fnum];
				int x = word.pdraw.X * device.page.print.Width / 1440;
				int y = word.pdraw.Y * device.page.print.Height / 1440;
				Brush brush = new SolidBrush(word.c_text);
				g.DrawString(word.text,font.fonts[0],brush,x,y,StringFormat.GenericTypographic);
				brush.Dispose();
			}
		}

		// Hook
		if(PageDraw != null)
		{
			abort = PageDraw(pnum,g,device.page.print.Width,device.page.print.Height,this);
		}
		return abort;
	}

	/// <summary>
	/// Draw a page into a bitmap
	/// </summary>
	/// <param name="pnum">Page number</param>
	/// <returns>Bitmap</returns>
	private Bitmap MakeBitmap(int pnum)
	{
		int num;
		int i;
		Size area = Size.Empty;
		area.Width = device.paper.area.Width * device.paper.draw / 1440;
		// The preview bitmap covers the whole paper at the draw resolution; for example, 12240
		// twips at 96 dpi gives 816 pixels.
		area.Height = device.paper.area.Height * device.paper.draw / 1440;
		Bitmap bitmap = new Bitmap(area.Width,area.Height);
		Graphics g = Graphics.FromImage(bitmap);
		g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
		g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
		g.FillRectangle(Brushes.White,0,0,area.Width,area.Height);

		// Images
		num = images.Count;
		for(i=0;i<num;i++)
		{
			MyImage image = (MyImage)images[i];
			if(image.page == pnum)
			{
				Bitmap bshow = image.bshow;
				int refer = image.refer;
				if(refer != -1)
				{
					bshow = ((MyImage)images[refer]).bshow;
				}
				if(bshow != null)
				{
					Rectangle rect = new Rectangle(image.pdraw.X * device.page.draw / 1440,image.pdraw.Y * device.page.draw / 1440,image.sdraw.Width * device.page.draw / 1440,image.sdraw.Height * device.page.draw / 1440);
					if(rect.Width > 0 && rect.Height > 0)
					{
						g.DrawImage(bshow,rect);
					}
				}
			}
		}

		// Polygons
		num = polys.Count;
		for(i=0;i<num;i++)
		{
			MyPoly poly = (MyPoly)polys[i];
			if(poly.page == pnum)
			{
				int pcount = poly.points.Length;
				Point[] points = new Point[pcount];
				for(int k=0;k<pcount;k++)
				{
					points[k].X = poly.points[k].X * device.page.draw / 1440;
					points[k].Y = poly.points[k].Y * device.page.draw / 1440;
				}
				int wide = poly.wide * device.page.draw / 1440;
				if(wide < 1)
				{
					wide = 1;
				}
				if(poly.d_fill == true)
				{
					Brush brush = new SolidBrush(poly.c_fill);
					g.FillPolygon(brush,points);
					brush.Dispose();
				}
				if(poly.d_line == true)
				{
					Pen pen = new Pen(poly.c_line,wide);
					g.DrawPolygon(pen,points);
					pen.Dispose();
				}
			}
		}

		// Lines
		num = lines.Count;
		for(i=0;i<num;i++)
		{
			MyLine line = (MyLine)lines[i];
			if(line.page == pnum)
			{
				int x1 = line.a.X * device.page.draw / 1440;
				int y1 = line.a.Y * device.page.draw / 1440;
				int x2 = line.b.X * device.page.draw / 1440;
				int y2 = line.b.Y * device.page.draw / 1440;
				int wide = line.wide * device.page.draw / 1440;
				if(wide < 1)
				{
					wide = 1;
				}
				Pen pen = new Pen(line.c_line,wide);
				g.DrawLine(pen,x1,y1,x2,y2);
				pen.Dispose();
			}
		}

		// Words
		num = words.Count;
		for(i=0;i<num;i++)
		{
			MyWord word = (MyWord)words[i];
			if(word.page == pnum)
			{
				MyFont font = (MyFont)fonts[word.fnum];
				int x = word.pdraw.X * device.page.draw / 1440;
				int y = word.pdraw.Y * device.page.draw / 1440;
				Brush brush = new SolidBrush(word.c_text);
				g.DrawString(word.text,font.fonts[1],brush,x,y,StringFormat.GenericTypographic);
				brush.Dispose();
			}
		}

		// Hook
		if(PageDraw != null)
		{
			// The hook's abort result is ignored when drawing to a bitmap.
			PageDraw(pnum,g,device.page.draw,device.page.draw,this);
		}
		g.Dispose();
		return bitmap;
	}

	/// <summary>
	/// Parse a value that may be relative (+n/-n) to another
	/// </summary>
	/// <param name="s">Text</param>
	/// <param name="n">Base value</param>
	/// <returns>Value</returns>
	private int Relative(string s,int n)
	{
		int value;
		// A leading + or - makes the value relative to n; for example, "-200" with n 1000 gives
		// 800. An absolute negative value therefore cannot be given.
		if(s.StartsWith("+"))
		{
			value = n + String_Int(s.Substring(1));
		}
		else if(s.StartsWith("-"))
		{
			value = n - String_Int(s.Substring(1));
		}
		else
		{
			value = String_Int(s);
		}
		return value;
	}

	/// <summary>
	/// Convert text to integer (0 if invalid)
	/// </summary>
	private int String_Int(string s)
	{
		int value = 0;
		try
		{
			// Text that does not parse gives 0 instead of throwing.
			value = Convert.ToInt32(s);
		}
		catch(Exception)
		{
		}
		return value;
	}

	/// <summary>
	/// Convert text to boolean (false if invalid)
	/// </summary>
	private bool String_Bool(string s)
	{
		bool value = false;
		try
		{
			value = Convert.ToBoolean(s);
		}
		catch(Exception)
		{
		}
		return value;
	}

	/// <summary>
	/// Run an embedded text command
	/// </summary>
	/// <param name="text">Command and comma separated parameters</param>
	/// <returns>True if the font changed</returns>
	private bool TextCommand(string text)
	{
		bool font = false;
		string[] arg = text.Split(',');
		int num = arg.Length;
		// num becomes the count of parameters after the command name, so "num < 6" requires arg[1]
		// to arg[6].
		if(num > 0)
		{
			num--;
			if(string.Compare(arg[0],"IMAGE",true) == 0)
			{
				if(num < 6)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"Image\" command");
				}
				int px = Relative(arg[1],CursorX);
				int py = Relative(arg[2],CursorY);
				int sx = String_Int(arg[3]);
				int sy = String_Int(arg[4]);
				bool cache = String_Bool(arg[6]);
				PutImage(px,py,sx,sy,arg[5],cache);
			}
			else if(string.Compare(arg[0],"POLYGON",true) == 0)
			{
				if(num < 4)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"Polygon\" command");
				}
				Point[] points;
				try
				{
					points = ParsePoints(arg[1]);
					if(points.Length < 3)
					{
						throw new Exception("Library.Canvas - Invalid number of points");
					}
				}
				catch(Exception e)
				{
					throw new Exception(e.Message + " in \"Polygon\" command");
				}
				int wide = String_Int(arg[2]);
				bool d_line = String_Bool(arg[3]);
				bool d_fill = String_Bool(arg[4]);
				PutPolygon(points,wide,d_line,d_fill);
			}
			else if(string.Compare(arg[0],"LINE",true) == 0)
			{
				if(num < 5)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"Line\" command");
				}
				int ax = Relative(arg[1],CursorX);
				int ay = Relative(arg[2],CursorY);
				int bx = Relative(arg[3],CursorX);
				int by = Relative(arg[4],CursorY);
				int wide = String_Int(arg[5]);
				PutLine(ax,ay,bx,by,wide);
			}
			else if(string.Compare(arg[0],"NEWPARAGRAPH",true) == 0)
			{
				NewParagraph();
			}
			else if(string.Compare(arg[0],"NEWPAGE",true) == 0)
			{
				NewPage();
			}
			else if(string.Compare(arg[0],"FONTNAME",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"FontName\" command");
				}
				FontName = arg[1];
				font = true;
			}
			else if(string.Compare(arg[0],"FONTSIZE",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"FontSize\" command");
				}
				FontSize = String_Int(arg[1]);
				font = true;
			}
			else if(string.Compare(arg[0],"FONTBOLD",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"FontBold\" command");
				}
				FontBold = String_Bool(arg[1]);
				font = true;
			}
			else if(string.Compare(arg[0],"FONTUNDER",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"FontUnder\" command");
				}
				FontUnder = String_Bool(arg[1]);
				font = true;
			}
			else if(string.Compare(arg[0],"FONTITALIC",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"FontItalic\" command");
				}
				FontItalic = String_Bool(arg[1]);
				font = true;
			}
			else if(string.Compare(arg[0],"MARGINTOP",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginTop\" command");
				}
				MarginTop = String_Int(arg[1]);
			}
			else if(string.Compare(arg[0],"MARGINBOTTOM",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginBottom\" command");
				}
				MarginBottom = String_Int(arg[1]);
			}
			else if(string.Compare(arg[0],"MARGINLEFT",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginLeft\" command");
				}
				MarginLeft = String_Int(arg[1]);
			}
			else if(string.Compare(arg[0],"MARGINRIGHT",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginRight\" command");
				}
				MarginRight = String_Int(arg[1]);
			}
			else if(string.Compare(arg[0],"MARGININDENT",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginIndent\" command");
				}
				MarginIndent = String_Int(arg[1]);
			}
			else if(string.Compare(arg[0],"JUSTIFY",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"Justify\" command");
				}
				Justify = String_Int(arg[1]);
			}
			else if(string.Compare(arg[0],"CURSORX",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"CursorX\" command");
				}
				CursorX = Relative(arg[1],CursorX);
			}
			else if(string.Compare(arg[0],"CURSORY",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"CursorY\" command");
				}
				CursorY = Relative(arg[1],CursorY);
			}
			else if(string.Compare(arg[0],"PAGENUMBER",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"PageNumber\" command");
				}
				PageNumber = Relative(arg[1],PageNumber);
			}
			else if(string.Compare(arg[0],"COLOROFTEXT",true) == 0)
			{
				if(num < 3)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"ColorOfText\" command");
				}
				ColorOfText = Color.FromArgb(String_Int(arg[1]),String_Int(arg[2]),String_Int(arg[3]));
			}
			else if(string.Compare(arg[0],"COLOROFLINE",true) == 0)
			{
				if(num < 3)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"ColorOfLine\" command");
				}
				ColorOfLine = Color.FromArgb(String_Int(arg[1]),String_Int(arg[2]),String_Int(arg[3]));
			}
			else if(string.Compare(arg[0],"COLOROFFILL",true) == 0)
			{
				if(num < 3)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"ColorOfFill\" command");
				}
				ColorOfFill = Color.FromArgb(String_Int(arg[1]),String_Int(arg[2]),String_Int(arg[3]));
			}
			else if(string.Compare(arg[0],"DEPTH",true) == 0)
			{
				if(num < 1)
				{
					throw new Exception("Library.Canvas - Missing parameter(s) in \"Depth\" command");
				}
				// Starts a new page when the requested depth in twips would pass the bottom margin
				// from the current cursor Y.
				if(CursorY + String_Int(arg[1]) > PageSizeHeight - MarginBottom)
				{
					NewPage();
				}
			}
		}
		return font;
	}

	/// <summary>
	/// Append a word at the cursor
	/// </summary>
	/// <param name="text">Word ('_' is a hard space)</param>
	/// <param name="fnum">Font index</param>
	private void AppendWord(string text,int fnum)
	{
		// An underscore stands for a space inside one word, so it survives the whitespace split in
		// PutText.
		string word = text.Replace('_',' ');
		MyFont font = (MyFont)fonts[fnum];
		Size size = TextSize(word,font.fonts[0]);
		bool add = true;
		if(state.chain.length == 0)
		{
			// Start of line past bottom: next page
			if(state.cursor.pdraw.Y > device.page.area.Height - state.margin.bottom)
			{
				state.cursor.pdraw.X = state.margin.left;
				state.cursor.pdraw.Y = state.margin.top;
				state.page.number += 1;
			}
		}
		else
		{
			bool wrap = false;
			MyWord prev = (MyWord)words[words.Count - 1];
			char last = prev.text[prev.text.Length - 1];
			int spaces;
			// Two spaces follow a word ending in '.' or ':', and one space otherwise.
			if(last == '.' || last == ':')
			{
				spaces = 2;
			}
			else
			{
				spaces = 1;
			}
			string next = new string(' ',spaces) + word;
			if(prev.fnum == fnum)
			{
				// The width added is measured on the joined text minus the previous width, so
				// kerning and spacing between the words are counted.
				int wide = TextSize(prev.text + next,font.fonts[0]).Width - prev.sdraw.Width;
				if(state.cursor.pdraw.X + wide > device.page.area.Width - state.margin.right)
				{
					wrap = true;
				}
				else if(prev.c_text.R == state.color.c_text.R && prev.c_text.G == state.color.c_text.G && prev.c_text.B == state.color.c_text.B && prev.c_text.A == state.color.c_text.A)
				{
					if(state.margin.justify == 3)
					{
						// Under full justify, or when the color differs, the cursor moves past the
						// gap only. The word's own width is added when it is placed below.
						state.cursor.pdraw.X += wide - size.Width;
					}
					else
					{
						// Join with previous word
						add = false;
						prev.text += next;
						prev.sdraw.Width += wide;
						state.cursor.pdraw.X += wide;
					}
				}
				else
				{
					state.cursor.pdraw.X += wide - size.Width;
				}
			}
			else
			{
				int wide = TextSize(next,font.fonts[0]).Width;
				if(state.cursor.pdraw.X + wide > device.page.area.Width - state.margin.right)
				{
					wrap = true;
				}
				else
				{
					state.cursor.pdraw.X += wide - size.Width;
				}
			}

			// New line
			if(wrap == true)
			{
				int step = state.chain.size;
				// Line advance is 120% of the tallest font on the line, in points, times 20 twips
				// per point; for example, 12 pt gives 14 * 20 = 280 twips.
				step = step * 120 / 100;
				step *= 20;
				// The line is justified as a non-final line before the cursor moves, because
				// TextJustify measures leftover space from the current cursor X.
				TextJustify(false);
				state.cursor.pdraw.X = state.margin.left;
				state.cursor.pdraw.Y += step;
				if(state.cursor.pdraw.Y > device.page.area.Height - state.margin.bottom)
				{
					state.cursor.pdraw.Y = state.margin.top;
					state.page.number += 1;
				}
			}
		}
		if(add == true)
		{
			// Larger font moves the line down
			if(state.chain.size < font.size)
			{
				// When a larger font joins a line, the words already placed move down by the size
				// difference in twips. This keeps the line's bottoms aligned; for example, 12 pt
				// to 18 pt shifts them 120 twips.
				int shift = (font.size - state.chain.size) * 20;
				int first = words.Count - state.chain.length;
				for(int k=0;k<state.chain.length;k++)
				{
					((MyWord)words[first + k]).pdraw.Y += shift;
				}
				state.chain.size = font.size;
			}
			state.chain.length++;

			// Create
			MyWord item = new MyWord();
			item.page = state.page.number;
			item.pdraw.X = state.cursor.pdraw.X;
			// A word smaller than the line's tallest font is dropped by the difference, so all
			// words on the line share a common bottom.
			item.pdraw.Y = state.cursor.pdraw.Y + (state.chain.size - font.size) * 20;
			item.sdraw.Width = size.Width;
			item.sdraw.Height = size.Height;
			item.text = word;
			item.fnum = fnum;
			item.c_text = state.color.c_text;

			// Save
			words.Add(item);
			state.page.Dirty(item.page,ColorTest(item.c_text));
			state.cursor.pdraw.X += size.Width;
		}
		state.cursor.home = 0;
	}

	/// <summary>
	/// Move cursor to a new paragraph
	/// </summary>
	private void DoParagraph()
	{
		int step;
		if(state.chain.length > 0)
		{
			step = state.chain.size;
		}
		else
		{
			step = state.font.size;
		}
		// Paragraph spacing uses the open line's tallest font, or the current font if the line is
		// empty. It then applies the same 120% times 20 twips rule.
		step = step * 120 / 100;
		step *= 20;
		TextJustify(true);
		state.cursor.pdraw.X = state.margin.left + state.margin.indent;
		state.cursor.pdraw.Y += step;
		// home bit 1 means X is at its home position, and bit 2 means Y is. Margin and indent
		// setters move the cursor only along a home axis.
		state.cursor.home = 1;
	}

	/// <summary>
	/// Move cursor to a new page
	/// </summary>
	private void DoPage()
	{
		TextJustify(true);
		CursorHome();
		state.page.number++;
	}

	/// <summary>
	/// Move cursor to top/left of page
	/// </summary>
	private void CursorHome()
	{
		state.cursor.pdraw.X = state.margin.left + state.margin.indent;
		state.cursor.pdraw.Y = state.margin.top;
		state.cursor.home = 3;
	}

	/// <summary>
	/// Justify the current line of words
	/// </summary>
	/// <param name="end">True if last line of paragraph</param>
	private void TextJustify(bool end)
	{
		if(state.chain.length > 0)
		{
			// Leftover space is from the cursor, which sits after the last word, to the right
			// margin. Centering shifts every word by half of it, and right alignment shifts by all
			// of it.
			int space = device.page.area.Width - state.margin.right - state.cursor.pdraw.X;
			int first = words.Count - state.chain.length;
			switch(state.margin.justify)
			{
			case 1:
				space /= 2;
				for(int k=0;k<state.chain.length;k++)
				{
					((MyWord)words[first + k]).pdraw.X += space;
				}
				break;
			case 2:
				for(int k=0;k<state.chain.length;k++)
				{
					((MyWord)words[first + k]).pdraw.X += space;
				}
				break;
			case 3:
				// Full justify spreads space only on lines that wrapped, and the last line of a
				// paragraph stays left aligned. Word k moves by space*k/gaps, so the last word
				// ends at the right margin; for example, with 300 twips and 3 gaps, words move
				// 100, 200 and 300.
				if(end == false)
				{
					int gaps = state.chain.length - 1;
					if(gaps > 0)
					{
						for(int k=1;k<state.chain.length;k++)
						{
							((MyWord)words[first + k]).pdraw.X += space * k / gaps;
						}
					}
				}
				break;
			}
			// Clearing the chain marks the start of a new line. AppendWord and NewParagraph test
			// length 0 to know they are at a line start.
			state.chain.Reset();
		}
	}

	/// <summary>
	/// Measure text (twips)
	/// </summary>
	/// <param name="text">Text</param>
	/// <param name="font">Font</param>
	/// <returns>Size</returns>
	private Size TextSize(string text,Font font)
	{
		Size size = Size.Empty;
		if(text.Length > 0)
		{
			SizeF measure = gtest.MeasureString(text,font,0,StringFormat.GenericTypographic);
			// The measured size is truncated to whole device pixels before converting to twips at
			// the print resolution. For example, 50 px at 600 dpi gives 50*1440/600 = 120 twips.
			size.Width = (int)measure.Width * 1440 / device.page.print.Width;
			size.Height = (int)measure.Height * 1440 / device.page.print.Height;
		}
		return size;
	}

	/// <summary>
	/// Find or create a font
	/// </summary>
	/// <returns>Font index</returns>
	private int LoadFont(string name,int size,bool bold,bool under,bool italic)
	{
		bool found = false;
		int num = fonts.Count;
		int i;
		for(i=0;i<num;i++)
		{
			MyFont test = (MyFont)fonts[i];
			if(string.Compare(test.name,name,true) == 0 && test.size == size && test.bold == bold && test.under == under && test.italic == italic)
			{
				found = true;
				break;
			}
		}
		if(found == false)
		{
			MyFont font = new MyFont();
			font.name = name;
			font.size = size;
			font.bold = bold;
			font.under = under;
			font.italic = italic;
			// Slot 0 is sized for the printer resolution and slot 1 for the screen draw
			// resolution. Printing and measuring use slot 0, and MakeBitmap uses slot 1.
			font.Make(0,device.page.print.Height);
			font.Make(1,device.page.draw);
			fonts.Add(font);
		}
		// When no match is found, i equals the old count, which is the index of the font just
		// appended.
		return i;
	}

	/// <summary>
	/// Page format of a color
	/// </summary>
	/// <returns>1 if black or white, else 2</returns>
	private int ColorTest(Color c)
	{
		int format;
		// Alpha is ignored here, so a transparent black still counts as black.
		if((c.R == 0 && c.G == 0 && c.B == 0) || (c.R == 255 && c.G == 255 && c.B == 255))
		{
			format = 1;
		}
		else
		{
			format = 2;
		}
		return format;
	}

	/// <summary>
	/// Parse points of the form "x:y|x:y|..."
	/// </summary>
	private Point[] ParsePoints(string t)
	{
		string[] pair = t.Split('|');
		int num = pair.Length;
		Point[] points = new Point[num];
		for(int i=0;i<num;i++)
		{
			string[] xy = pair[i].Split(':');
			if(xy.Length == 2)
			{
				points[i].X = String_Int(xy[0]);
				points[i].Y = String_Int(xy[1]);
			}
			else
			{
				throw new Exception("Library.Canvas - Invalid number of coordinates");
			}
		}
		return points;
	}

	/// <summary>
	/// Read a cache file
	/// </summary>
	/// <param name="name">Cache filename</param>
	/// <returns>Data or null</returns>
	private byte[] CacheIn(string name)
	{
		byte[] data = null;
		// An empty cache directory turns caching off. The path is directory plus name with no
		// separator added, so the directory must end with one.
		if(c_dir.Length > 0)
		{
			string path = c_dir + name;
			if(File.Exists(path) == true)
			{
				FileStream file = new FileStream(path,FileMode.Open,FileAccess.Read);
				int len = (int)file.Length;
				data = new byte[len];
				file.Read(data,0,len);
				file.Close();
			}
		}
		return data;
	}

	/// <summary>
	/// Write a cache file
	/// </summary>
	/// <param name="name">Cache filename</param>
	/// <param name="data">Data</param>
	private void CacheOut(string name,byte[] data)
	{
		if(c_dir.Length > 0)
		{
			string path = c_dir + name;
			FileStream file = new FileStream(path,FileMode.Create,FileAccess.Write);
			file.Write(data,0,data.Length);
			file.Close();
		}
	}

	// Protected functions & classes

	/// <summary>
	/// Canvas format class
	/// </summary>
	protected class CanvasHead : FileHead
	{
		// Create
		public CanvasHead() : base("Canvas",1,0)
		{
		}
	}

	/// <summary>
	/// Printer/page device class
	/// </summary>
	protected class TheDevice
	{
		// Create
		public TheDevice()
		{
			name = string.Empty;
			paper = new TheInfo();
			page = new TheInfo();
			scale = 0;
		}

		// Data

		/// <summary>
		/// Device name
		/// </summary>
		public string name;

		/// <summary>
		/// Paper information
		/// </summary>
		public TheInfo paper;

		/// <summary>
		/// Page information
		/// </summary>
		public TheInfo page;

		/// <summary>
		/// Scale
		/// </summary>
		public decimal scale;

		// Class(s)

		/// <summary>
		/// Paper/page sub-object class
		/// </summary>
		public class TheInfo
		{
			// Create
			public TheInfo()
			{
				area = Size.Empty;
				print = Size.Empty;
				draw = 0;
			}

			// Data

			/// <summary>
			/// Parinting area (twips)
			/// </summary>
			public Size area;

			/// <summary>
			/// Printing area (pixels)
			/// </summary>
			public Size print;

			/// <summary>
			/// Drawing area (pixels)
			/// </summary>
			public int draw;
		}
	}

	/// <summary>
	/// State object class
	/// </summary>
	protected class TheState
	{
		// Instance(s)
		public ThePage page;
		public TheMargin margin;
		public TheCursor cursor;
		public TheFont font;
		public TheColor color;
		public TheChain chain;

		// Create
		public TheState()
		{
			page = new ThePage();
			margin = new TheMargin();
			cursor = new TheCursor();
			font = new TheFont();
			color = new TheColor();
			chain = new TheChain();
		}

		// Generic

		/// <summary>
		/// Reset
		/// </summary>
		public void Reset()
		{
			page.Reset();
			margin.Reset();
			cursor.Reset();
			font.Reset();
			color.Reset();
			chain.Reset();
		}

		/// <summary>
		/// Copy another object
		/// </summary>
		/// <param name="state">Source</param>
		public void Copy(TheState state)
		{
			page.Copy(state.page);
			margin.Copy(state.margin);
			cursor.Copy(state.cursor);
			font.Copy(state.font);
			color.Copy(state.color);
			chain.Copy(state.chain);
		}

		// Class(s)

		/// <summary>
		/// Page sub-object class
		/// </summary>
		public class ThePage
		{
			// Create
			public ThePage()
			{
				format = new ArrayList();
				Reset();
			}

			// Generic

			/// <summary>
			/// Mark page as dirty
			/// </summary>
			public void Dirty(int p,int b)
			{
				if(total < p)
				{
					for(int k=total;k<p;k++)
					{
						format.Add(0);
					}
					total = p;
				}
				// A page's format is the OR of its content kinds. ColorTest gives 1 for black or
				// white and 2 for any other color, and images always add 2. The list grows with
				// zeros so that any page number up to p has an entry.
				format[p - 1] = (int)format[p - 1] | b;
			}

			/// <summary>
			/// Reset
			/// </summary>
			public void Reset()
			{
				number = 0;
				total = 0;
				format.Clear();
			}

			/// <summary>
			/// Copy another object
			/// </summary>
			/// <param name="page">Source</param>
			public void Copy(ThePage page)
			{
				number = page.number;
				total = page.total;
				format.Clear();
				for(int i=page.format.Count,k=0;k<i;k++)
				{
					format.Add(page.format[k]);
				}
			}

			// Data

			/// <summary>
			/// Current page number
			/// </summary>
			public int number;

			/// <summary>
			/// Total pages in file
			/// </summary>
			public int total;

			/// <summary>
			/// Array of page format types
			/// </summary>
			public ArrayList format;
		}

		/// <summary>
		/// Margin sub-object class
		/// </summary>
		public class TheMargin
		{
			// Create
			public TheMargin()
			{
				Reset();
			}

			// Generic

			/// <summary>
			/// Reset
			/// </summary>
			public void Reset()
			{
				top = 1440;
				bottom = 1440;
				left = 1440;
				right = 1440;
				indent = 0;
				justify = 0;
			}

			/// <summary>
			/// Copy another object
			/// </summary>
			/// <param name="margin">Source</param>
			public void Copy(TheMargin margin)
			{
				top = margin.top;
				bottom = margin.bottom;
				left = margin.left;
				right = margin.right;
				indent = margin.indent;
				justify = margin.justify;
			}

			// Data

			/// <summary>
			/// Top margin (twips)
			/// </summary>
			public int top;

			/// <summary>
			/// Bottom margin (twips)
			/// </summary>
			public int bottom;

			/// <summary>
			/// Left margin (twips)
			/// </summary>
			public int left;

			/// <summary>
			/// Right margin (twips)
			/// </summary>
			public int right;

			/// <summary>
			/// Indent position (twips)
			/// </summary>
			public int indent;

			/// <summary>
			/// Justify type (0->left,1->center,2->right,3->all)
			/// </summary>
			public int justify;
		}

		/// <summary>
		/// Cursor sub-object class
		/// </summary>
		public class TheCursor
		{
			// Create
			public TheCursor()
			{
				Reset();
			}

			// Generic

			/// <summary>
			/// Reset
			/// </summary>
			public void Reset()
			{
				pdraw = Point.Empty;
				home = 0;
			}

			/// <summary>
			/// Copy another object
			/// </summary>
			/// <param name="cursor">Source</param>
			public void Copy(TheCursor cursor)
			{
				pdraw.X = cursor.pdraw.X;
				pdraw.Y = cursor.pdraw.Y;
				home = cursor.home;
			}

			// Data

			/// <summary>
			/// Cursor draw position as twips (left/top)
			/// </summary>
			public Point pdraw;

			/// <summary>
			/// Is cursor in home position? 0=no,1=x,2=y,3=all
			/// </summary>
			public int home;
		}

		/// <summary>
		/// Font sub-object class
		/// </summary>
		public class TheFont
		{
			// Create
			public TheFont()
			{
				Reset();
			}

			// Generic

			/// <summary>
			/// Reset
			/// </summary>
			public void Reset()
			{
				name = "Times New Roman";
				size = 12;
				bold = false;
				under = false;
				italic = false;
			}

			/// <summary>
			/// Copy another object
			/// </summary>
			/// <param name="font">Source</param>
			public void Copy(TheFont font)
			{
				name = font.name;
				size = font.size;
				bold = font.bold;
				under = font.under;
				italic = font.italic;
			}

			// Data

			/// <summary>
			/// Font name
			/// </summary>
			public string name;

			/// <summary>
			/// Font size (points)
			/// </summary>
			public int size;

			/// <summary>
			/// Bold font?
			/// </summary>
			public bool bold;

			/// <summary>
			/// Underline font?
			/// </summary>
			public bool under;

			/// <summary>
			/// Italic font?
			/// </summary>
			public bool italic;
		}

		/// <summary>
		/// Color sub-object class
		/// </summary>
		public class TheColor
		{
			// Create
			public TheColor()
			{
				Reset();
			}

			// Generic

			/// <summary>
			/// Reset
			/// </summary>
			public void Reset()
			{
				c_text = Color.Black;
				c_line = Color.Black;
				c_fill = Color.White;
			}

			/// <summary>
			/// Copy another object
			/// </summary>
			/// <param name="color">Source</param>
			public void Copy(TheColor color)
			{
				c_text = color.c_text;
				c_line = color.c_line;
				c_fill = color.c_fill;
			}

			// Data

			/// <summary>
			/// Color of text
			/// </summary>
			public Color c_text;

			/// <summary>
			/// Color of line
			/// </summary>
			public Color c_line;

			/// <summary>
			/// Color of fill
			/// </summary>
			public Color c_fill;
		}

		/// <summary>
		/// Chain object class
		/// </summary>
		public class TheChain
		{
			// Create
			public TheChain()
			{
				Reset();
			}

			// Generic

			/// <summary>
			/// Reset
			/// </summary>
			public void Reset()
			{
				length = 0;
				size = 0;
			}

			/// <summary>
			/// Copy another object
			/// </summary>
			/// <param name="chain">Source</param>
			public void Copy(TheChain chain)
			{
				length = chain.length;
				size = chain.size;
			}

			// Data

			/// <summary>
			/// Length of chain (words)
			/// </summary>
			public int length;

			/// <summary>
			/// Size of chain (points)
			/// </summary>
			public int size;
		}
	}

	/// <summary>
	/// Transaction state object class
	/// </summary>
	protected class MyTrans
	{
		// Create
		public MyTrans()
		{
			num_images = 0;
			num_polys = 0;
			num_lines = 0;
			num_words = 0;
			num_fonts = 0;
			state = new TheState();
		}

		// Data

		/// <summary>
		/// Number of image(s)
		/// </summary>
		public int num_images;

		/// <summary>
		/// Number of polygon(s)
		/// </summary>
		public int num_polys;

		/// <summary>
		/// Number of line(s)
		/// </summary>
		public int num_lines;

		/// <summary>
		/// Number of word(s)
		/// </summary>
		public int num_words;

		/// <summary>
		/// Number of font(s)
		/// </summary>
		public int num_fonts;

		/// <summary>
		/// Page/cursor state
		/// </summary>
		public TheState state;
	}

	/// <summary>
	/// Font object class
	/// </summary>
	protected class MyFont
	{
		// Create
		public MyFont()
		{
			name = string.Empty;
			size = 0;
			bold = false;
			under = false;
			italic = false;
		}

		// Generic

		/// <summary>
		/// Make
		/// </summary>
		public void Make(int index,int res)
		{
			if(index == 0 || index == 1)
			{
				FontStyle style = 0;
				if(bold == true)
				{
					style |= FontStyle.Bold;
				}
				if(under == true)
				{
					style |= FontStyle.Underline;
				}
				if(italic == true)
				{
					style |= FontStyle.Italic;
				}
				// Converts points to pixels at the given resolution; for example, 12 pt at 96 dpi
				// gives 12*20*96/1440 = 16 px.
				float fsize = size * 20 * res / 1440f;
				fonts[index] = new Font(name,fsize,style,GraphicsUnit.Pixel,0);
			}
			else
			{
				throw new Exception("Library.Canvas - Invalid font index");
			}
		}

		/// <summary>
		/// Clone
		/// </summary>
		public MyFont Clone()
		{
			MyFont what = new MyFont();
			what.name = name;
			what.size = size;
			what.bold = bold;
			what.under = under;
			what.italic = italic;
			return what;
		}

		// Data

		/// <summary>
		/// Font name
		/// </summary>
		public string name;

		/// <summary>
		/// Font size (points)
		/// </summary>
		public int size;

		/// <summary>
		/// Bold font?
		/// </summary>
		public bool bold;

		/// <summary>
		/// Underline font?
		/// </summary>
		public bool under;

		/// <summary>
		/// Italic font?
		/// </summary>
		public bool italic;

		/// <summary>
		/// Screen/print fonts
		/// </summary>
		public Font[] fonts = new Font[2];
	}

	/// <summary>
	/// Word object class
	/// </summary>
	protected class MyWord
	{
		// Create
		public MyWord()
		{
			page = 0;
			pdraw = Point.Empty;
			sdraw = Size.Empty;
			text = string.Empty;
			fnum = 0;
			c_text = Color.Black;
		}

		// Generic

		/// <summary>
		/// Clone
		/// </summary>
		public MyWord Clone()
		{
			MyWord word = new MyWord();
			word.page = page;
			word.pdraw.X = pdraw.X;
			word.pdraw.Y = pdraw.Y;
			word.sdraw.Width = sdraw.Width;
			word.sdraw.Height = sdraw.Height;
			word.text = text;
			word.fnum = fnum;
			word.c_text = c_text;
			return word;
		}

		// Data

		/// <summary>
		/// Page number
		/// </summary>
		public int page;

		/// <summary>
		/// Position
		/// </summary>
		public Point pdraw;

		/// <summary>
		/// Size
		/// </summary>
		public Size sdraw;

		/// <summary>
		/// Text
		/// </summary>
		public string text;

		/// <summary>
		/// Font index
		/// </summary>
		public int fnum;

		/// <summary>
		/// Text color
		/// </summary>
		public Color c_text;
	}

	/// <summary>
	/// Line object class
	/// </summary>
	protected class MyLine
	{
		// Create
		public MyLine()
		{
			page = 0;
			a = Point.Empty;
			b = Point.Empty;
			wide = 0;
			c_line = Color.Black;
		}

		// Generic

		/// <summary>
		/// Clone
		/// </summary>
		public MyLine Clone()
		{
			MyLine line = new MyLine();
			line.page = page;
			line.a.X = a.X;
			line.a.Y = a.Y;
			line.b.X = b.X;
			line.b.Y = b.Y;
			line.wide = wide;
			line.c_line = c_line;
			return line;
		}

		// Data

		/// <summary>
		/// Page number
		/// </summary>
		public int page;

		/// <summary>
		/// Point A
		/// </summary>
		public Point a;

		/// <summary>
		/// Point B
		/// </summary>
		public Point b;

		/// <summary>
		/// Wide
		/// </summary>
		public int wide;

		/// <summary>
		/// Line color
		/// </summary>
		public Color c_line;
	}

	/// <summary>
	/// Polygon object class
	/// </summary>
	protected class MyPoly
	{
		// Create
		public MyPoly()
		{
			page = 0;
			points = new Point[0];
			wide = 0;
			d_line = false;
			d_fill = false;
			c_line = Color.Black;
			c_fill = Color.White;
		}

		// Generic

		/// <summary>
		/// Clone
		/// </summary>
		public MyPoly Clone()
		{
			MyPoly poly = new MyPoly();
			poly.page = page;
			int num = points.Length;
			if(num > 0)
			{
				poly.points = new Point[num];
				for(int i=0;i<num;i++)
				{
					poly.points[i].X = points[i].X;
					poly.points[i].Y = points[i].Y;
				}
			}
			poly.wide = wide;
			poly.d_line = d_line;
			poly.d_fill = d_fill;
			poly.c_line = c_line;
			poly.c_fill = c_fill;
			return poly;
		}

		// Data

		/// <summary>
		/// Page number
		/// </summary>
		public int page;

		/// <summary>
		/// Points
		/// </summary>
		public Point[] points;

		/// <summary>
		/// Wide
		/// </summary>
		public int wide;

		/// <summary>
		/// Draw line?
		/// </summary>
		public bool d_line;

		/// <summary>
		/// Draw fill?
		/// </summary>
		public bool d_fill;

		/// <summary>
		/// Line color
		/// </summary>
		public Color c_line;

		/// <summary>
		/// Fill color
		/// </summary>
		public Color c_fill;
	}

	/// <summary>
	/// Image object class
	/// </summary>
	protected class MyImage
	{
		// Create
		public MyImage()
		{
			page = 0;
			pdraw = Point.Empty;
			sdraw = Size.Empty;
			refer = -1;
			crc = 0;
			cache = false;
			bshow = null;
		}

		// Generic

		/// <summary>
		/// Clone
		/// </summary>
		public MyImage Clone()
		{
			MyImage image = new MyImage();
			image.page = page;
			image.pdraw.X = pdraw.X;
			image.pdraw.Y = pdraw.Y;
			image.sdraw.Width = sdraw.Width;
			image.sdraw.Height = sdraw.Height;
			image.refer = refer;
			image.crc = crc;
			image.cache = cache;
			if(image.refer == -1)
			{
				// An owning image gets its own bitmap copy, so the source canvas and this one do
				// not share bitmaps.
				image.bshow = new Bitmap(bshow);
			}
			return image;
		}

		/// <summary>
		/// Is cache good?
		/// </summary>
		/// <value>True if enabled and CRC is non-zero</value>
		public bool CacheValid
		{
			get
			{
				// The cache is used only when it is enabled and a CRC is present. Reference
				// entries have a crc of 0, so they never use it.
				bool what = cache;
				if(what == true && crc == 0)
				{
					what = false;
				}
				return what;
			}
		}

		/// <summary>
		/// Make cache filename
		/// </summary>
		/// <param name="type">Image type</param>
		/// <returns>Filename</returns>
		public string CacheFile(string type)
		{
			// The cache file name is built from the image CRC and the target format, so one image
			// can have a cached BMP and a cached PDF side by side.
			string fname = "CanvasImage_" + TextForm.SetHex(crc,4) + "_" + type + ".Cache";
			return fname;
		}

		// Data

		/// <summary>
		/// Page number
		/// </summary>
		public int page;

		/// <summary>
		/// Position
		/// </summary>
		public Point pdraw;

		/// <summary>
		/// Size
		/// </summary>
		public Size sdraw;

		/// <summary>
		/// Image same as X
		/// </summary>
		public int refer;

		/// <summary>
		/// CRC-16 of image
		/// </summary>
		public int crc;

		/// <summary>
		/// Used cached image?
		/// </summary>
		public bool cache;

		/// <summary>
		/// Bitmap (can not be clipboard type)
		/// </summary>
		public Bitmap bshow;
	}

	/// <summary>
	/// Print thread offload class
	/// </summary>
	protected class MyPrint
	{
		// Variables

		private int page_from;
		private int page_to;
		private int page_out;
		private string printer;
		private string document;
		private CallbackPagePrint PagePrint;

		// Create
		public MyPrint(string document,int page_from,int page_to,string printer,CallbackPagePrint hook)
		{
			int temp;
			// A reversed page range is swapped, so from is never after to.
			if(page_to < page_from)
			{
				temp = page_to;
				page_to = page_from;
				page_from = temp;
			}
			this.page_from = page_from;
			this.page_to = page_to;
			this.page_out = 0;
			this.printer = printer;
			this.document = document;
			this.PagePrint += hook;
		}

		// Generic

		/// <summary>
		/// Print
		/// </summary>
		public void Print()
		{
			PrintDocument doc = new PrintDocument();
			doc.PrinterSettings.PrinterName = printer;
			doc.DocumentName = document;
			doc.PrintController = new StandardPrintController();
			doc.PrintPage += new PrintPageEventHandler(EventPrintPage);
			// Each PrintPage event prints page_out and then advances it until page_to is reached.
			// A true return from the hook cancels the job.
			page_out = page_from;
			doc.Print();
		}

		private void EventPrintPage(object sender,PrintPageEventArgs e)
		{
			// Mono's printer graphics draws text in points but shapes and images in printer dots
			// when the unit is Pixel; in points both agree with the 72 dpi that Reset measures at.
			e.Graphics.PageUnit = (Type.GetType("Mono.Runtime") == null) ? GraphicsUnit.Pixel : GraphicsUnit.Point;
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			if(PagePrint(page_out,e.Graphics) == true)
			{
				e.Cancel = true;
			}
			else
			{
				e.Cancel = false;
				if(page_out == page_to)
				{
					e.HasMorePages = false;
				}
				else
				{
					e.HasMorePages = true;
					page_out++;
				}
			}
		}
	}

	/// <summary>
	/// PDF_Font class
	/// </summary>
	protected class PDF_Font
	{
		public string f_name;
		public bool f_ref;

		public PDF_Font(string n)
		{
			f_name = n;
			f_ref = false;
		}
	}

	/// <summary>
	/// PDF_Table class
	/// </summary>
	protected class PDF_Table
	{
		/// <summary>
		/// constructor
		/// </summary>
		public PDF_Table()
		{
			hash = new Hashtable();
			Init();
		}

		/// <summary>
		/// Init(
		/// </summary>
		public void Init()
		{
			int num;
			int i;

			// Clear
			hash.Clear();

			// The table is seeded with all 256 single-byte strings, one per char. Code 256 becomes
			// clear and 257 end-of-information, and new strings start at 258.
			num = 256;
			for(i=0;i<num;i++)
			{
				string what = new string((char)i,1);
				hash[what] = i;
			}

			snum = num;
			c_cc = snum++;
			c_eoi = snum++;
		}

		/// <summary>
		/// Function: add
		/// </summary>
		public void Add(string s)
		{
			hash[s] = snum;
			snum++;
		}

		/// <summary>
		/// Function: find
		/// </summary>
		public int Find(string s)
		{
			object pair = hash[s];
			if(pair == null)
			{
				pair = -1;
			}
			return (int)pair;
		}

		/// <summary>
		/// Instance: hash
		/// </summary>
		private Hashtable hash;

		/// <summary>
		/// Instance: snum
		/// </summary>
		public int snum;

		/// <summary>
		/// Instance: c_cc
		/// </summary>
		public int c_cc;

		/// <summary>
		/// Instance: c_eoi
		/// </summary>
		public int c_eoi;
	}

	/// <summary>
	/// PDF_Bits class
	/// </summary>
	protected partial class PDF_Bits
	{
		/// <summary>
		/// constructor
		/// </summary>
		public PDF_Bits()
		{
			Init();
		}

		/// <summary>
		/// Function: init
		/// </summary>
		public void Init()
		{
			b_size = 0;
			b_data = new byte[0];
		}

		/// <summary>
		/// Function: get
		/// </summary>
		public byte[] Get()
		{
			// Rounds the bit count up to whole bytes; for example, 17 bits gives ((17-1)>>3)+1 = 3
			// bytes.
			int len = ((b_size - 1) >> 3) + 1;
			byte[] data = new byte[len];
			Array.Copy(b_data,data,len);
			return data;
		}

		/// <summary>
		/// Instance: b_size
		/// </summary>
		public int b_size;

		/// <summary>
		/// Instance: b_data
		/// </summary>
		public byte[] b_data;
	}

	/// <summary>
	/// Function prototype: called when drawing is about to be printed
	/// </summary>
	/// <param name="p">Page number</param>
	/// <param name="g">Graphics destination</param>
	/// <returns>True to abort</returns>
	protected delegate bool CallbackPagePrint(int p,Graphics g);
}

}
