/*
 * Pairs a state code with a name and keeps such pairs in a list that fills a combo box, where each
 * entry is shown by its code and matched by code regardless of case.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Library {
	public class StateItem {
		public string StateCode;
		public string StateName;

		public StateItem(string s_code, string s_name) {
			StateCode = s_code;
			StateName = s_name;
		}
		public StateItem(StateItem i) {
			StateCode = i.StateCode;
			StateName = i.StateName;
		}

		/// <summary>
		/// Comparison ignores case, so "ca" matches "CA".
		/// </summary>
		public bool IsEqual(string s_code) {
			bool result = false;
			if (string.Compare(StateCode, s_code, true) == 0) {
				result = true;
			}
			return result;
		}
		public override string ToString() {
			return StateCode;
		}
	}
	public class StateList {
		public ArrayList States;
		public string Default;

		public StateList() {
			States = new ArrayList();
			Default = string.Empty;
		}
		/// <summary>
		/// Appends the stored items themselves without clearing the box first, so calling it twice
		/// lists each state twice.
		/// </summary>
		public void DropFill(ComboBox drop) {
			for (int count = States.Count, index = 0; index < count; index++) {
				drop.Items.Add(States[index]);
			}
		}
	}
}
