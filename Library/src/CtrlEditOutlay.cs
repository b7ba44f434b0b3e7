/*
 * A Windows Forms control that shows columns of decimal values, one row per age from AgeStart to
 * AgeStop, in an embedded CtrlLedger grid, and lets the user edit them. Callers call Reset to set
 * the age range and then Add once per column, and each call rebuilds the whole grid through
 * DisplayInit. Each column keeps a working array and a baseline copy: Set writes both, while grid
 * edits (text box, drop-down list, copy commands) change only the working array, so the Restore
 * menu items can return to the baseline. Ledger events move the hover cell (MouseOver) and the
 * copy-mark cell (MouseMark), which Display uses to choose background and bold text. A floating
 * editor named "input" handles typed or listed edits and is closed on resize, font change or
 * scroll.
 */
namespace Library
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	public class CtrlEditOutlay : Control
	{
		/// <summary>
		/// Data column x is drawn in ledger column x+3 (columns 1 and 2 hold the age label and
		/// padding), and data row y is drawn in ledger row HeadingSize+y+1.
		/// </summary>
		CtrlLedger Ledger;
		/// <summary>
		/// Pixel widths set in DisplayInit from the font size and also used by Wide.
		/// </summary>
		int  wide_age;
		int  wide_pad;
		int  wide_data;
		/// <summary>
		/// One MyData per Add call, in call order; its position is the x index used everywhere.
		/// </summary>
		ArrayList Data;
		/// <summary>
		/// Inclusive range; every MyData array has AgeStop-AgeStart+1 entries indexed by age minus
		/// AgeStart.
		/// </summary>
		int  AgeStart;
		int  AgeStop;
		/// <summary>
		/// Hovered cell in data coordinates, drawn with the Window background; null when the mouse
		/// is outside the data area.
		/// </summary>
		MyCell MouseOver;
		/// <summary>
		/// Source cell of a pending "Copy Through Age", drawn bold; the next left click completes
		/// or cancels it.
		/// </summary>
		MyCell MouseMark;

		public CtrlEditOutlay()
		{
			TabStop = false;
			Resize += new EventHandler(Control_Resize);
			FontChanged += new EventHandler(Control_FontChanged);

			Ledger = new CtrlLedger();
			Ledger.Location = new Point(0, 0);
			Ledger.Size     = new Size(Size.Width, Size.Height);
			Ledger.Anchor   = (AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			Ledger.CellOver += new EventLedgerCellOver(Ledger_CellOver);
			Ledger.CellClick += new EventLedgerCellClick(Ledger_CellClick);
			Ledger.Scrolled += new EventLedgerScrolled(Ledger_Scrolled);

			Controls.Add(Ledger);

			Data = new ArrayList();

			// The default range 0..100 gives 101 rows.
			Reset(0, 100);
		}

		public void Reset(int age_start, int age_stop)
		{
			// All columns are dropped because their arrays are sized for the old range.
			Data.Clear();

			// Reversed bounds are accepted, so Reset(65, 20) covers ages 20 through 65.
			if (age_start > age_stop)
			{
				Utility.Swap(ref age_start, ref age_stop);
			}

			AgeStart = age_start;
			AgeStop  = age_stop;

			DisplayInit();
		}

		/// <summary>
		/// Format picks the text form in TextOut (0 real, 1 dollar, 2 percent), digits sets
		/// rounding for typed input, and a non-empty keys list makes the column edit through a
		/// drop-down list; values start at zero in both arrays.
		/// </summary>
		public void Add(string[] heading, int format, int digits, SortedList keys)
		{
			MyData data = new MyData(AgeStart, AgeStop);

			int i, a = heading.Length;
			if (a > 0)
			{
				data.Heading = new string[a];
				heading.CopyTo(data.Heading, 0);
			}

			switch (format)
			{
			case 0:
			case 1:
			case 2:
				data.Format = format;
				break;
			default:
				throw new Exception("Library.CtrlEditOutlay - Invalid \"Format\"");
			}

			data.Digits = digits;

			// Keys come in SortedList order and each must map string to decimal; a bad entry
			// throws before the column is added to Data, so nothing partial remains.
			int b = keys.Count;
			for (i = 0; i < b; i++)
			{
				object key = keys.GetKey(i);
				if (key is string)
				{
					object key_data = keys.GetByIndex(i);
					if (key_data is decimal)
					{
						data.Keys.Add(new MyKey((string)key, (decimal)key_data));
					}
					else
					{
						throw new Exception("Library.CtrlEditOutlay - Invalid key definition");
					}
				}
				else
				{
					throw new Exception("Library.CtrlEditOutlay - Invalid key definition");
				}
			}

			Data.Add(data);

			DisplayInit();
		}

		/// <summary>
		/// x is a column index but y is an age, so with AgeStart 20, Get(0, 25) reads element 5.
		/// </summary>
		public decimal Get(int x, int y)
		{
			decimal d = 0;

			if (x < 0)
			{
				throw new Exception("Library.CtrlEditOutlay - Invalid index {X = " + x.ToString() + "}");
			}

			if (x < Data.Count)
			{
				if (y < AgeStart || y > AgeStop)
				{
					throw new Exception("Library.CtrlEditOutlay - Invalid index {Y = " + y.ToString() + "}");
				}

				y -= AgeStart;
				d = ((MyData)Data[x]).Data[y];
			}
			else
			{
				throw new Exception("Library.CtrlEditOutlay - Invalid index {X = " + x.ToString() + "}");
			}

			return d;
		}

		public void Set(int x, int y, decimal d)
		{
			if (x < 0)
			{
				throw new Exception("Library.CtrlEditOutlay - Invalid index {X = " + x.ToString() + "}");
			}

			if (x < Data.Count)
			{
				if (y < AgeStart || y > AgeStop)
				{
					throw new Exception("Library.CtrlEditOutlay - Invalid index {Y = " + y.ToString() + "}");
				}

				// From here y is a row index, which Display expects.
				y -= AgeStart;
				MyData data = (MyData)Data[x];
				data.Data[y] = d;
				// Writing Copy too makes this value the new restore baseline.
				data.Copy[y] = d;

				Display(x, y);
			}
			else
			{
				throw new Exception("Library.CtrlEditOutlay - Invalid index {X = " + x.ToString() + "}");
			}
		}

		public decimal this[int x, int y]
		{
			get { return Get(x, y); }
			set { Set(x, y, value); }
		}

		/// <summary>
		/// Returns the pixel width for x data columns plus the scroll bar; with font size 10 that
		/// is 20 + 10 + 80x plus the scroll bar width.
		/// </summary>
		public int Wide(int x)
		{
			return (wide_age + wide_pad + wide_data * x + SystemInformation.VerticalScrollBarWidth);
		}

		/// <summary>
		/// Takes a row index, not an age. Ledger draws with its current font and colour settings,
		/// so they must be set before the cell is assigned; a keyed column whose value matches no
		/// key shows the number in grey.
		/// </summary>
		void Display(int x, int y)
		{
			Ledger.FontBold = false;
			if ((MouseMark != null) &&
				MouseMark.Test(x, y))
			{
				Ledger.FontBold = true;
			}

			Ledger.ColorOfBack = Color.FromKnownColor(KnownColor.Control);
			if ((MouseOver != null) &&
				MouseOver.Test(x, y))
			{
				Ledger.ColorOfBack = Color.FromKnownColor(KnownColor.Window);
			}

			MyData data = (MyData)Data[x];

			string s = String.Empty;
			if (data.Keys.Count == 0)
			{
				s = data.TextOut(data.Data[y]);
				Ledger.ColorOfText = Color.FromKnownColor(KnownColor.ControlText);
			}
			else
			{
				int i = data.KeyFind(data.Data[y]);
				if (i == -1)
				{
					s = data.TextOut(data.Data[y]);
					Ledger.ColorOfText = Color.FromKnownColor(KnownColor.GrayText);
				}
				else
				{
					s = data.KeyText(i);
					Ledger.ColorOfText = Color.FromKnownColor(KnownColor.ControlText);
				}
			}
			Ledger[x + 3, Ledger.HeadingSize + y + 1] = s;
		}

		void DisplayAll()
		{
			int i, a = Data.Count;
			for (i = 0; i < a; i++)
			{
				int j,  b = AgeStop - AgeStart + 1;
				for (j = 0; j < b; j++)
				{
					Display(i, j);
				}
			}
		}

		/// <summary>
		/// With font size 10, header cells use size 12, data size 10, and widths are 20, 10 and 80
		/// pixels.
		/// </summary>
		void DisplayInit()
		{
			string  name = Font.Name;
			float   size = Font.Size;
			int font_cell = (int)(size * 1.2f);
			int font_data = (int)(size * 1.0f);

			wide_age = (font_data * 2);
			wide_pad = (font_data * 1);
			wide_data = (font_data * 8);

			// Cleared because the marked or hovered cell may not exist in the rebuilt grid.
			MouseOver = null;
			MouseMark = null;

			Ledger.Reset();
			Ledger.Suspend();

			Ledger.XSize(1, wide_age);
			Ledger.XSize(2, wide_pad);

			// Starts at 1 so the "Age" label always has a header row even when no column has
			// headings.
			int heading = 1;
			int i,  j = Data.Count;
			for (i = 0; i < j; i++)
			{
				MyData data = (MyData)Data[i];

				int k = data.Heading.Length;
				if (heading < k)
				{
					heading = k;
				}

				Ledger.XSize(i + 3, wide_data);
			}

			Ledger.HeadingSize = heading;
			for (i = 0; i < heading; i++)
			{
				Ledger.YSize(i + 1, font_cell + 6);
			}

			Ledger.CellAlignX = GridContent.AlignCenter;
			Ledger.FontName = name;
			Ledger.FontSize = font_cell;
			Ledger.FontBold = true;
			Ledger[1, heading] = "Age";

			for (i = 0; i < j; i++)
			{
				MyData data = (MyData)Data[i];

				int k,  a = data.Heading.Length;
				for (k = 0; k < a; k++)
				{
					// Headings are bottom-aligned: with three header rows, a two-line heading
					// fills rows 2 and 3.
					Ledger[i + 3, heading - a + k + 1] = data.Heading[k];
				}
			}

			Ledger.CellAlignX = GridContent.AlignRight;
			Ledger.FontName = name;
			Ledger.FontSize = font_data;
			Ledger.FontBold = false;

			int k2,  a2 = AgeStop - AgeStart + 1;
			for (k2 = 0; k2 < a2; k2++)
			{
				Ledger.YSize(heading + k2 + 1, font_data + 6);
				Ledger[1, heading + k2 + 1] = (AgeStart + k2).ToString();
			}

			DisplayAll();
			Ledger.Resume();
		}

		/// <summary>
		/// The old hover cell is repainted after MouseOver has moved, so it loses its highlight
		/// before the new cell gains it.
		/// </summary>
		void Target(int x, int y)
		{
			if (MouseOver != null)
			{
				if (!MouseOver.Test(x, y))
				{
					MyCell test = MouseOver;
					MouseOver = new MyCell(x, y);
					Display(test.X, test.Y);
					Display(x, y);
				}
			}
			else
			{
				MouseOver = new MyCell(x, y);
				Display(x, y);
			}
		}

		void CloseInput()
		{
			// REMOVE INPUT (IF ANY)
			int i = Controls.Count;
			// Walks backward so removing a control does not shift the indices still to be checked;
			// the name match ignores case.
			for (; i > 0; i--)
			{
				int j = i - 1;
				if (String.Compare(Controls[j].Name, "input", true) == 0)
				{
					Control test = Controls[j];
					test.Hide();
					test.Dispose();
					Controls.Remove(test);
				}
			}
		}

		void Restore(object sender, EventArgs e)
		{
			MyMenu menu = (MyMenu)((MenuItem)sender).GetContextMenu();
			MyData data = (MyData)Data[menu.X];
			// menu.Y is already a row index, taken from MouseOver when the menu was built.
			data.Data[menu.Y] = data.Copy[menu.Y];
			Display(menu.X, menu.Y);
		}

		void RestoreData(object sender, EventArgs e)
		{
			MyMenu menu = (MyMenu)((MenuItem)sender).GetContextMenu();
			MyData data = (MyData)Data[menu.X];
			data.Copy.CopyTo(data.Data, 0);

			Ledger.Suspend();
			DisplayAll();
			Ledger.Resume();
		}

		void RestoreAll(object sender, EventArgs e)
		{
			int i, j = Data.Count;
			for (i = 0; i < j; i++)
			{
				MyData data = (MyData)Data[i];
				data.Copy.CopyTo(data.Data, 0);
			}

			Ledger.Suspend();
			DisplayAll();
			Ledger.Resume();
		}

		void CopyToAge(object sender, EventArgs e)
		{
			MyMenu menu = (MyMenu)((MenuItem)sender).GetContextMenu();
			// Only marks the source; the copy happens on the next left click in Ledger_CellClick.
			MouseMark = new MyCell(menu.X, menu.Y);
			Display(menu.X, menu.Y);
			Cursor = Cursors.Hand;
		}

		void CopyToEnd(object sender, EventArgs e)
		{
			MyMenu   menu = (MyMenu)((MenuItem)sender).GetContextMenu();
			MyData   data = (MyData)Data[menu.X];
			int set_start = menu.Y;
			// Fills from this row through the last one; in range 0..100, row 60 fills rows 60 to
			// 100.
			int  set_stop = AgeStop - AgeStart;
			decimal    d  = data.Data[menu.Y];

			SetData(menu.X, set_start, set_stop, d);
		}

		void LeaveText(object sender, EventArgs e)
		{
			TextBox  input = (TextBox)sender;
			MyCell    cell = (MyCell)input.Tag;
			MyData    data = (MyData)Data[cell.X];
			// With Digits 2, typed "3.456" stores 3.46; only the working value changes, so Restore
			// can still undo it.
			data.Data[cell.Y] = Math.Round(TextForm.GetDecimal(input.Text), data.Digits);
			Display(cell.X, cell.Y); 

			input.Hide();
			input.Dispose();
			Controls.Remove(input);
		}

		void LeaveList(object sender, EventArgs e)
		{
			ComboBox     input = (ComboBox)sender;
			MyCell        cell = (MyCell)input.Tag;
			MyData        data = (MyData)Data[cell.X];
			// May be the extra entry for the original value added when the list was built.
			data.Data[cell.Y] = ((MyKey)input.SelectedItem).Data;
			Display(cell.X, cell.Y); 

			input.Hide();
			input.Dispose();
			Controls.Remove(input);
		}

		void SetData(int x, int set_start, int set_stop, decimal d)
		{
			// Swapping lets a copy mark sit below or above the clicked row; both bounds are
			// inclusive row indices.
			if (set_start > set_stop)
			{
				Utility.Swap(ref set_start, ref set_stop);
			}

			MyData data = (MyData)Data[x];

			Ledger.Suspend();
			int i;
			for (i = set_start; i <= set_stop; i++)
			{
				data.Data[i] = d;
				Display(x, i);
			}
			Ledger.Resume();
		}

		void Control_Resize(object sender, EventArgs e)
		{
			// REMOVE INPUT (IF ANY)
			CloseInput();
		}

		void Control_FontChanged(object sender, EventArgs e)
		{
			// REMOVE INPUT (IF ANY)
			CloseInput();

			DisplayInit();
		}

		void Ledger_CellOver(int x, int y)
		{
			// ADJUST FOR FIRST THREE COLUMNS AND FIRST ONE (OR MORE) ROWS
			int  min_x = 3;
			int  min_y = Ledger.HeadingSize + 1;
			// Converts ledger coordinates to data coordinates.
			x -= min_x;
			y -= min_y;

			// IGNORE CELLS OUTSIDE BOUNDS
			if ((x >=     0) &&
				(y >=     0))
			{
				Target(x, y);
			}
			else
			{
				// REMOVE OLD (IF ANY)
				if (MouseOver != null)
				{
					MyCell test = MouseOver;
					MouseOver = null;
					Display(test.X, test.Y);
				}
			}
		}

		void Ledger_CellClick(int x, int y, Rectangle cell_rectangle, Point mouse_offset, MouseButtons mouse_button)
		{
			// Refreshes MouseOver first, so a click in the header or age columns leaves it null
			// and does nothing.
			Ledger_CellOver(x, y);

			if (MouseOver != null)
			{
				x = MouseOver.X;
				y = MouseOver.Y;

				switch (mouse_button)
				{
				case MouseButtons.Left:

					if (MouseMark != null)
					{
						MyCell  test = MouseMark;
						MouseMark = null;

						// Copying works only within the mark's column: marking row 10 and clicking
						// row 4 gives rows 4 to 10 the value of row 10; a click in another column
						// cancels and repaints the mark.
						if (x == test.X)
						{
							MyData   data = (MyData)Data[x];
							int set_start = test.Y;
							int  set_stop = y;
							decimal    d  = data.Data[test.Y];

							SetData(x, set_start, set_stop, d);
						}
						else
						{
							Display(test.X, test.Y);
						}
					
						Cursor = Cursors.Default;
					}
					else
					{
						// Grown by one pixel so the editor covers the cell borders.
						cell_rectangle.Inflate(1, 1);
		
						MyData data = (MyData)Data[x];

						if (data.Keys.Count == 0)
						{
							// ADD TEXT INPUT CONTROL
							TextBox input = new TextBox();
							input.Name = "input";
							// The control's font size is applied in pixels.
							input.Font = new Font(Font.Name, Font.Size, Font.Style, GraphicsUnit.Pixel);
							input.Tag = new MyCell(x, y);

							input.TabIndex = 0;
							input.Location = new Point(Ledger.Location.X + cell_rectangle.X,
													   Ledger.Location.Y + cell_rectangle.Y);
							input.Size = cell_rectangle.Size;
							input.Text = data.TextOut(data.Data[y]);
							input.SelectAll();
							input.Leave += new EventHandler(LeaveText);
							Controls.Add(input);
							input.BringToFront();
							input.Show();
							input.Focus();
						}
						else
						{
							// ADD LIST INPUT CONTROL
							ComboBox input = new ComboBox();
							input.Name = "input";
							input.Font = new Font(Font.Name, Font.Size, Font.Style, GraphicsUnit.Pixel);
							input.Tag = new MyCell(x, y);

							input.TabIndex = 0;
							input.Location = new Point(Ledger.Location.X + cell_rectangle.X,
													   Ledger.Location.Y + cell_rectangle.Y);
							input.Size = cell_rectangle.Size;

							input.DropDownStyle = ComboBoxStyle.DropDownList;
							int i,  k = data.Keys.Count;
							for (i = 0; i < k; i++)
							{
								MyKey key = (MyKey)data.Keys[i];
								input.Items.Add(key);
								if (key.Data == data.Data[y])
								{
									input.SelectedItem = key;
								}
							}

							// If the baseline value matches no key, it is offered under its
							// formatted number so the user can select it again.
							decimal d = data.Copy[y];
							if (data.KeyFind(d) == -1)
							{
								MyKey key = new MyKey(data.TextOut(d), d);
								input.Items.Add(key);
								if (key.Data == data.Data[y])
								{
									input.SelectedItem = key;
								}
							}

							input.Leave += new EventHandler(LeaveList);
							Controls.Add(input);
							input.BringToFront();
							input.Show();
							input.Focus();
						}
					}

					break;

				case MouseButtons.Right:

					// REMOVE OLD (IF ANY)
					if (MouseMark != null)
					{
						MyCell test = MouseMark;
						MouseMark = null;
						Display(test.X, test.Y);
						Cursor = Cursors.Default;
					}

					// GET CELL INFO
					MyData   cell_data = (MyData)Data[x];

					// CREATE MENU
					MyMenu menu = new MyMenu(x, y);

					// In a keyed column, a value that matches no key cannot be copied.
					bool copyable = true;
					if (cell_data.Keys.Count > 0)
					{
						if (cell_data.KeyFind(cell_data.Data[y]) == -1)
						{
							copyable = false;
						}
					}
					if (copyable)
					{
						menu.MenuItems.Add(new MenuItem("Copy",
							new MenuItem[] {
							new MenuItem("Through Age...", new EventHandler(CopyToAge)),
							new MenuItem("Through End",    new EventHandler(CopyToEnd))}));
						menu.MenuItems.Add(new MenuItem("-"));
					}

					menu.MenuItems.Add(new MenuItem("Restore",
						new MenuItem[] {
						new MenuItem("This Item",   new EventHandler(Restore)),
						new MenuItem("This Column", new EventHandler(RestoreData)),
						new MenuItem("All",         new EventHandler(RestoreAll)) })); 

					// SHOW MENU
					Point show = new Point(Ledger.Location.X + cell_rectangle.X + mouse_offset.X,
										   Ledger.Location.Y + cell_rectangle.Y + mouse_offset.Y);
					menu.Show(this, show);
					break;
				}
			}
		}

		void Ledger_Scrolled()
		{
			// REMOVE INPUT (IF ANY)
			CloseInput();
		}

		/// <summary>
		/// State of one column: Data holds working values and Copy holds the baseline that Set
		/// writes and Restore reads.
		/// </summary>
		protected class MyData
		{
			public decimal[] Data;
			public decimal[] Copy;
			public string[] Heading;
			public int Format;
			public int Digits;
			public ArrayList Keys;

			public MyData(int age_start, int age_stop)
			{
				int i = age_stop - age_start + 1;
				Data = new decimal[i];
				Copy = new decimal[i];
				Heading = new string[0];
				Format = 0;
				Digits = 0;
				Keys = new ArrayList();
			}

			public string KeyText(int i)
			{
				return ((MyKey)Keys[i]).Text;
			}

			/// <summary>
			/// Linear search returning the first match, or -1 when no key matches or there are no
			/// keys.
			/// </summary>
			public int KeyFind(decimal d)
			{
				int index = -1;

				int i,  j = Keys.Count;
				for (i = 0; i < j; i++)
				{
					MyKey key = (MyKey)Keys[i];
					if (key.Data == d)
					{
						index = i;
						break;
					}
				}

				return index;
			}

			/// <summary>
			/// A Format outside 0..2 would give an empty string; Add rejects such formats.
			/// </summary>
			public string TextOut(decimal d)
			{
				string s = String.Empty;
				switch (Format)
				{
				case 0:  s = TextForm.SetReal(d, Digits);    break;
				case 1:  s = TextForm.SetDollar(d, Digits);  break;
				case 2:  s = TextForm.SetPercent(d, Digits); break;
				}

				return s;
			}
		}

		protected class MyKey
		{
			public string  Text;
			public decimal Data;

			public MyKey()
			{
				Text = String.Empty;
				Data = 0;
			}

			public MyKey(string the_text, decimal the_data)
			{
				Text = the_text;
				Data = the_data;
			}

			public override string ToString()
			{
				return Text;
			}
		}

		protected class MyCell
		{
			public int X;
			public int Y;

			public MyCell()
			{
				X = 0;
				Y = 0;
			}

			public MyCell(int x, int y)
			{
				X = x;
				Y = y;
			}

			public bool Test(int x, int y)
			{
				bool flag = false;

				if ((X == x) &&
					(Y == y))
				{
					flag = true;
				}

				return flag;
			}
		}

		/// <summary>
		/// Carries the clicked cell so menu handlers can read it back through GetContextMenu.
		/// </summary>
		protected class MyMenu : ContextMenu
		{
			public int X;
			public int Y;

			public MyMenu(int x, int y)
			{
				X = x;
				Y = y;
			}
		}
	}
}
