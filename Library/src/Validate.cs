using System;
using System.Windows.Forms;

namespace Library {
	// This exception class is thrown when the person has made an attempt to enter data that doesn't pass the test
	// that the program applies. It contains a pointer to the control that contains the data that failed to pass
	// the test. If that control is contained within a tabcontrol, then a pointer to the appropriate
	// tab as also recorded. This enables the program to automatically switch to the tab that contains the
	// faulty data and put the focus in the appropriate control. 
	public class Validation : Exception {
		// User interface
		public Control TheControl;
		public TabPage TheTab;

		public Validation(string the_text, Control the_control) : base(the_text) {
			this.TheControl = the_control;

			// Search upwards for tab
			TheTab = null;
			// Starts at the parent, so TheTab is the nearest enclosing TabPage, or null if there
			// is none.
			for(Control b = the_control.Parent; b != null; b = b.Parent) {
				if(b is TabPage) {
					TheTab = (TabPage) b;
					break;
				}
			}
		}
	}

	public class MyAge {
		public DateTime DOB;
		public int AgeLast;
		public int AgeNearest;

		public MyAge() {
			DOB = DateTime.Today;
			AgeLast = 0;
			AgeNearest = 0;
		}

		public bool Changed(DateTime d) {
			bool changed = false;
			DateTime date = d.Date;
			DateTime dop = DateTime.Today;
			int last = CalculateAge(date, dop, 0);
			int near = CalculateAge(date, dop, 1);
			// Ages depend on today, so this returns true after a birthday passes even when the
			// date is unchanged.
			if(DOB != date || AgeLast != last || AgeNearest != near) {
				DOB = date;
				AgeLast = last;
				AgeNearest = near;
				changed = true;
			}
			return changed;
		}

		public bool Changed(int a) {
			bool changed = false;
			// Setting an age directly makes last and nearest equal.
			if(AgeLast != a || AgeNearest != a) {
				AgeLast = a;
				AgeNearest = a;
				changed = true;
			}
			return changed;
		}

		protected virtual int CalculateAge(DateTime dob, DateTime dop, int mode) {
			int age = dop.Year - dob.Year;
			switch(mode) {
				case 0:
					// Age last birthday
					if((dop.Month < dob.Month) || (dop.Month == dob.Month && dop.Day < dob.Day)) {
						//If the dob hasn't passed, drop 1 from your age, otherwise
						//return your actual age in years.
						--age;
					}
					break;
				case 1:
					// Age nearest birthday
					if((dop.Month + 6 < dob.Month) || (dop.Month + 6 == dob.Month && dop.Day < dob.Day)) {
						// birthday this year is more than 6 months away
						--age;
					}
					// Months are compared within the year without wrapping. A birthday on 10 March
					// and today 1 October gives 10 > 3+6, so age rises by one as the next birthday
					// is nearer.
					if((dop.Month > dob.Month + 6) || (dop.Month == dob.Month + 6 && dop.Day >= dob.Day)) {
						// birthday this year was at least 6 months ago
						++age;
					}
					break;
			}
			return age;
		}
	}

	public class MyState {
		public string StateCode;
		public string StateName;
		public string Default;

		public MyState() {
			this.StateCode = string.Empty;
			this.StateName = string.Empty;
			this.Default = string.Empty;
		}

		public bool Changed(StateItem the_state) {
			bool changed = false;
			if(StateCode != the_state.StateCode || StateName != the_state.StateName) {
				StateCode = the_state.StateCode;
				StateName = the_state.StateName;
				changed = true;
			}
			return changed;
		}

		public int GetStateIndex(ComboBox drop, string s_code) {
			int n = -1;
			int count = drop.Items.Count;
			for(int i = 0; i < count; ++i) {
				// Every item in the list must be a StateItem or the cast throws.
				if(((StateItem) drop.Items[i]).IsEqual(s_code)) {
					n = i;
					break;
				}
			}
			return n;
		}

		public StateItem GetStateItem(ComboBox drop, string s_code) {
			int n = GetStateIndex(drop, s_code);
			if(n == -1) {
				n = GetStateIndex(drop, Default);
				if(n == -1) {
					n = 0;
				}
			}
			// Falls back to the Default code, then to the first item. An empty list throws here.
			return (StateItem) drop.Items[n];
		}
	}

	public class MyStore {
		public string FileDir;
		public string FilePrefix;
		public string FileName;

		public MyStore() {
			this.FileDir = string.Empty;
			this.FilePrefix = string.Empty;
			this.FileName = string.Empty;
		}

		public void Create() {
			// The folder created is FileDir cut at its last separator, so "C:\Data\out" creates
			// "C:\Data". With no separator, LastIndexOfAny gives -1 and Substring throws.
			System.IO.Directory.CreateDirectory(FileDir.Substring(0, FileDir.LastIndexOfAny(new char[] {'\\', '/'})));
		}
	}
}
