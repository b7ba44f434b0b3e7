/*
 * Holds named columns of decimal rates, each covering a range of integer indexes, and fills them
 * from an Excel workbook, from markup text or from another Rate. Columns are kept in one list and
 * found by ID with case ignored, so loading a column whose ID already exists replaces that column.
 * Workbook loading lists the tables in the file and scans each table's headers for
 * "{name,index,min,max}", then reads the rows into the matching columns. Markup loading passes
 * each parser item to MarkupItem, which tracks the root element and the current column in a
 * MarkupState. MarkupOut writes one column back in the same element form.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace Library
{
	public class Rate
	{
		/// <summary>
		/// A value for index i is stored at data[i - i_min]; for example, i_min 18 and i_max 20
		/// give three slots, and index 19 is held in data[1].
		/// </summary>
		protected class RateColumn
		{
			public string ID;
			public int i_min;
			public int i_max;
			public decimal[] data;
			
			public RateColumn(string ID, int i_min, int i_max)
			{
				this.ID = ID;
				// Reversed bounds are swapped, so (5, 2) gives the range 2..5 and the array size
				// never comes out negative.
				if (i_min > i_max) Utility.Swap(ref i_min, ref i_max);
				this.i_min = i_min;
				this.i_max = i_max;
				int s = (i_max - i_min) + 1;
				data = new decimal [s];
				for (int t=0; t<s; t++) data[t] = new decimal(0);
			}
		
			/// <summary>
			/// Builds a new data array and copies the values into it, so later Set calls on either
			/// column do not change the other.
			/// </summary>
			public RateColumn(RateColumn c)
			{
				this.ID = c.ID;
				this.i_min = c.i_min;
				this.i_max = c.i_max;
				int s = (this.i_max - this.i_min) + 1;
				data = new decimal [s];
				c.data.CopyTo(data, 0);
			}
			
			/// <summary>
			/// An index outside i_min..i_max throws; it does not return zero.
			/// </summary>
			public decimal Get(int i)
			{
				decimal ret = new decimal(0);
				if (i < this.i_min || i > this.i_max)
				{
					throw new Exception("Library.RateColumn - Index \""+i.ToString()+"\" out of range for ID "+ID);
				}
				ret = data[i - this.i_min];
				return ret;
			}

			public void Set(int i, decimal d)
			{
				if (i < this.i_min || i > this.i_max)
				{
					throw new Exception("Library.RateColumn - Index \""+i.ToString()+"\" out of range for ID "+ID);
				}
				data[i - this.i_min] = d;
			}
			
			public decimal this[int i]
			{
				set
				{
					Set(i, value);
				}	

				get
				{
					return Get(i);
				}
			}
		}
	
		/// <summary>
		/// Links a worksheet column position (index) to the RateColumn it fills. The offset starts
		/// at minus the header's index field and rises by one before each row, so a header index of
		/// 1 puts the first row in data[0], and an index of 2 skips the first row.
		/// </summary>
		protected class RateFolder
		{
			public int index;
			public int offset;
			public RateColumn c;
		
			public RateFolder(int index, int offset, RateColumn c)
			{
				this.index = index;
				this.offset = offset;
				this.c = c;
			}
		}

		/// <summary>
		/// Passed to the parser as user data. open is true between the root start tag and its stop
		/// tag, and c is the column being filled, or null at root level.
		/// </summary>
		protected class MarkupState
		{
			public string root;
			public bool open;
			public RateColumn c;
		
			public MarkupState(string r)
			{
				root = r;
				open = false;
				c = null;
			}
		}

		private ArrayList columns;

		public Rate()
		{
			columns = new ArrayList();
		}
		
		public void Reset()
		{
			columns.Clear();
		}

		/// <summary>
		/// With no columns of its own, copies every column of r in order. Otherwise each column of
		/// r replaces the column with the same ID, case ignored, or is appended. Copies are made so
		/// that no data array is shared between the two objects.
		/// </summary>
		public void Import(Rate r)
		{
			if (columns.Count == 0)
			{
				int count = r.columns.Count;
				for (int i = 0; i < count; i++)
				{
					columns.Add(new RateColumn((RateColumn) r.columns[i]));
				}
			}
			else
			{
				int count = r.columns.Count;
				for (int i = 0; i < count; i++)
				{
					RateColumn rc = (RateColumn) r.columns[i];
					int index = FindColumn(rc.ID);
					if (index == -1)
					{
						columns.Add(new RateColumn(rc));
					}
					else
					{
						columns[index] = new RateColumn(rc);
					}
				}
			}
		}
		
		public void LoadWorkbook(string fname)
		{
			if (File.Exists(fname))
			{
				DoWorkbook(fname);
			}
			else
			{
				throw new Exception("Library.Rate - File \""+fname+"\" not found");
			}
		}

		public void LoadMarkup(string fname, string root)
		{
			if (File.Exists(fname))
			{
				// Reads the whole file into a byte array and decodes it as UTF-8 before parsing.
				FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read);
				int size = (int) fs.Length;
				byte [] b = new byte [size];
				fs.Read(b, 0, size);
				fs.Close();
				UTF8Encoding utf = new UTF8Encoding();
				string text = utf.GetString(b, 0, size);
				MarkupIn(text, root);
			}
			else
			{
				throw new Exception("Library.Rate - File \""+fname+"\" not found");
			}
		}

		/// <summary>
		/// Writes the column as an element named by its ID with Min and Max attributes, plus one
		/// empty child "_i" for each non-zero value. Zeros are left out because a column made by
		/// MarkupIn starts at zero, so reading the text back gives the same values. Throws for a
		/// blank or unknown ID.
		/// </summary>
		public string MarkupOut(string ID)
		{
			string text = string.Empty;
			string id = ID.Trim();
			if (id.Length == 0)
			{
				throw new Exception("Library.Rate - Invalid ID");
			}
			int index = FindColumn(id);
			if (index == -1)
			{
				throw new Exception("Library.Rate - ID \""+id+"\" not found");
			}
			RateColumn rc = (RateColumn) columns[index];
			text = text + "\t<"+rc.ID+" Min=\""+rc.i_min.ToString()+"\" Max=\""+rc.i_max.ToString()+"\">\r\n";
			for (int i = rc.i_min; i <= rc.i_max; i++)
			{
				decimal d = rc.Get(i);
				if (d != new decimal(0))
				{
					string line = d.ToString();
					// A whole number gets ".0" so the value is written as a decimal, e.g. 5
					// becomes "5.0". A value with a fraction is written as it is shown.
					if (AutoType.Test(line).StartsWith("Int")) line = line + ".0";
					text = text + "\t\t<_"+i.ToString()+" Data=\""+line+"\"/>\r\n";
				}
			}
			text = text + "\t</"+rc.ID+">\r\n";
			return text;
		}

		public void MarkupIn(string text, string root)
		{
			MyXML x = new MyXML();
			x.FileText(text);
			// A new MarkupState is used for each call, so every parse starts outside the root.
			x.Parse(new EventMyXMLItem(MarkupItem), new MarkupState(root));
		}

		/// <summary>
		/// Returns false for a blank ID; otherwise the trimmed ID is looked up with case ignored.
		/// </summary>
		public bool Exists(string ID)
		{
			bool ret = true;
			string id = ID.Trim();
			if (id.Length == 0)
			{
				ret = false;
			}
			else if (FindColumn(id) == -1)
			{
				ret = false;
			}
			return ret;
		}
		
		/// <summary>
		/// The trimmed ID must be non-empty and must not already exist, case ignored. All values of
		/// the new column start at zero.
		/// </summary>
		public void MakeColumn(string ID, int IndexMin, int IndexMax)
		{
			string id = ID.Trim();
			if (id.Length == 0)
			{
				throw new Exception("Library.Rate - Invalid ID");
			}
			if (FindColumn(id) == -1)
			{
				RateColumn rc = new RateColumn(id, IndexMin, IndexMax);
				columns.Add(rc);
			}
			else
			{
				throw new Exception("Library.Rate - ID \""+id+"\" already exists");
			}
		}

		public void DropColumn(string ID)
		{
			string id = ID.Trim();
			if (id.Length == 0)
			{
				throw new Exception("Library.Rate - Invalid ID");
			}
			int index = FindColumn(id);
			if (index == -1)
			{
				throw new Exception("Library.Rate - ID \""+id+"\" not found");
			}
			columns.RemoveAt(index);
		}

		/// <summary>
		/// Returns entries such as "Age(18,65)", or an empty array when there are no columns.
		/// </summary>
		public string[] ListColumn()
		{
			string [] list = new string [0];
			string text = string.Empty;
			int count = columns.Count;
			for (int i = 0; i < count; i++)
			{
				RateColumn rc = (RateColumn) columns[i];
				if (text.Length > 0) text = text + '\t';
				text = text + rc.ID + "(" + rc.i_min.ToString() + "," + rc.i_max.ToString() + ")";
			}
			if (text.Length != 0) list = text.Split('\t');
			return list;
		}

		/// <summary>
		/// A linear search that returns the first case-insensitive match, or -1. Callers that trim
		/// IDs do so before calling; GetRate and SetRate pass the ID as given.
		/// </summary>
		private int FindColumn(string ID)
		{
			int ret = -1;
			int count = columns.Count;
			for (int i = 0; i < count; i++)
			{
				RateColumn rc = (RateColumn) columns[i];
				if (string.Compare(ID, rc.ID, true) == 0)
				{
					ret = i;
					break;
				}
			}
			return ret;
		}

		private void DoWorkbook(string file)
		{
			// Connects through the Jet OLE DB provider in Excel 8.0 mode and collects the names of
			// schema rows whose type is "TABLE". It then hands the connection string to
			// GetColumns, which opens its own connection.
			OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
			builder.Provider = "Microsoft.Jet.OLEDB.4.0";
			builder.DataSource = file;
			builder["Extended Properties"] = "Excel 8.0";
			string connection = builder.ConnectionString;
			OleDbConnection c = new OleDbConnection(connection);
			c.Open();
			try
			{
				DataTable d = c.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] {null, null, null, "TABLE"});
				ArrayList list = new ArrayList();
				int typeIndex, nameIndex, count;
				count = d.Columns.Count;
				// The type and name positions are found by column name and stay at 0 if either
				// name is not present.
				typeIndex = 0;
				nameIndex = 0;
				for (int i = 0; i < count; i++)
				{
					switch (d.Columns[i].ColumnName)
					{
						case "TABLE_TYPE":
							typeIndex = i;
							break;
						case "TABLE_NAME":
							nameIndex = i;
							break;
					}
				}
				count = d.Rows.Count;
				for (int i = 0; i < count; i++)
				{
					if (d.Rows[i].ItemArray[typeIndex].ToString() == "TABLE") list.Add(d.Rows[i].ItemArray[nameIndex].ToString());
				}
				GetColumns(connection, list);
			}
			finally
			{
				c.Close();
			}
		}
	
		private void GetColumns(string connection, ArrayList list)
		{
			OleDbConnection c = new OleDbConnection(connection);
			c.Open();
			try
			{
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					ArrayList folders = new ArrayList();
					// FillSchema reads only the headers. The same command is run again with a
					// reader only when at least one header matched.
					string query = "SELECT * FROM `" + (string) list[i] + "`";
					OleDbCommand cm = new OleDbCommand(query, c);
					OleDbDataAdapter da = new OleDbDataAdapter(cm);
					DataTable dt = new DataTable((string) list[i]);
					da.FillSchema(dt, SchemaType.Source);
					int cols = dt.Columns.Count;
					for (int j = 0; j < cols; j++)
					{
						string head = dt.Columns[j].ColumnName;
						int length = head.Length;
						if (length > 0)
						{
							length--;
							// A header such as "{Age,1,18,65}" makes a column Age covering 18..65,
							// with the first data row stored at index 18.
							if (head[0] == '{' && head[length] == '}')
							{
								string [] fields = head.Substring(1, length - 1).Split(',');
								if (fields.Length == 4)
								{
									string name = fields[0].Trim();
									if (name.Length > 0)
									{
										// If a number cannot be read, the header is skipped. A
										// column that is made replaces any column with the same ID
										// at once, before any rows are read.
										try
										{
											int index = Convert.ToInt32(fields[1].Trim());
											int min = Convert.ToInt32(fields[2].Trim());
											int max = Convert.ToInt32(fields[3].Trim());
											RateColumn rc = new RateColumn(name, min, max);
											int f = FindColumn(name);
											if (f == -1)
											{
												columns.Add(rc);
											}
											else
											{
												columns[f] = rc;
											}
											folders.Add(new RateFolder(j, index * -1, rc));
										}
										catch (Exception)
										{
										}
									}
								}
							}
						}
					}
					int f_count = folders.Count;
					if (f_count > 0)
					{
						OleDbDataReader r = cm.ExecuteReader();
						try
						{
							while (r.Read())
							{
								for (int j = 0; j < f_count; j++)
								{
									RateFolder f = (RateFolder) folders[j];
									// The offset is increased before the range test, so rows
									// before the start row and rows past i_max - i_min are
									// skipped.
									f.offset++;
									if (f.offset >= 0 && f.offset <= (f.c.i_max - f.c.i_min))
									{
										try
										{
											// A cell that cannot be converted, such as an empty
											// cell, leaves that slot at zero.
											f.c.data[f.offset] = Convert.ToDecimal(r[f.index]);
										}
										catch (Exception)
										{
										}
									}
								}
							}
						}
						finally
						{
							r.Close();
						}
					}
				}
			}
			finally
			{
				c.Close();
			}
		}
	
		/// <summary>
		/// Before the root opens, only a start tag whose name matches the root, case ignored, has
		/// any effect. Inside the root, a start tag begins a column, and a second start tag before
		/// that column's stop tag throws. Empty tags whose names begin with "_" set values, and a
		/// stop tag closes the column or, at root level, the root.
		/// </summary>
		private void MarkupItem(object user, object item)
		{
			MarkupState m = (MarkupState) user;
			if (m.open)
			{
				if (item is MyXMLTagStart)
				{
					if (m.c == null)
					{
						MyXMLTagStart start = (MyXMLTagStart) item;
						string id = start.name;
						int i_min = start.list.Get("Min", string.Empty, string.Empty).GetInt32();
						int i_max = start.list.Get("Max", string.Empty, string.Empty).GetInt32();
						// A column read from markup replaces any column with the same ID, so
						// values not given in the text are zero.
						RateColumn rc = new RateColumn(id, i_min, i_max);
						int index = FindColumn(id);
						if (index == -1)
						{
							columns.Add(rc);
						}
						else
						{
							columns[index] = rc;
						}
						m.c = rc;
					}
					else
					{
						throw new Exception("Library.Rate - Markup error {Column must be in the root}");
					}
				}
				else if (item is MyXMLTagEmpty)
				{
					MyXMLTagEmpty empty = (MyXMLTagEmpty) item;
					if (empty.name[0] == '_')
					{
						if (m.c == null)
						{
							throw new Exception("Library.Rate - Markup error {Rate index \""+empty.name+"\" must be in a column}");
						}
						else
						{
							int i = 0;
							try
							{
								// The name "_25" gives index 25, and Set throws if 25 is outside
								// the column's range.
								i = Convert.ToInt32(empty.name.Substring(1));
							}
							catch (Exception)
							{
								throw new Exception("Library.Rate - Markup error {Rate index \""+empty.name+"\" is invalid}");
							}
							decimal d = empty.list.Get("Data", string.Empty, string.Empty).GetDecimal();
							m.c.Set(i, d);
						}
					}
				}
				else if (item is MyXMLTagStop)
				{
					if (m.c == null)
					{
						m.open = false;
					}
					else
					{
						m.c = null;
					}
				}
			}
			else
			{
				if (item is MyXMLTagStart)
				{
					MyXMLTagStart start = (MyXMLTagStart) item;
					if (string.Compare(start.name, m.root, true) == 0)
					{
						m.open = true;
					}
				}
			}
		}
	
		/// <summary>
		/// Throws when the ID is not found; Get throws when the index is out of range.
		/// </summary>
		public decimal GetRate(string ID, int Index)
		{
			decimal ret = new decimal(0);
			int index = FindColumn(ID);
			if (index == -1)
			{
				throw new Exception("Library.Rate - ID \""+ID+"\" not found");
			}
			ret = ((RateColumn) columns[index]).Get(Index);
			return ret;
		}
		
		public void SetRate(string ID, int Index, decimal Rate)
		{
			int index = FindColumn(ID);
			if (index == -1)
			{
				throw new Exception("Library.Rate - ID \""+ID+"\" not found");
			}
			((RateColumn) columns[index]).Set(Index, Rate);
		}
		
		/// <summary>
		/// Reads or writes one rate by column ID and index, using GetRate and SetRate with the same
		/// exceptions.
		/// </summary>
		public decimal this[string ID, int Index]
		{
			set 
			{
				SetRate(ID, Index, value);
			}

			get
			{
				return GetRate(ID, Index);
			}
		}
	}
}
