/*
 * Stores named single values and named arrays of objects, looked up by name without regard to
 * case, and converts the whole set to and from two text forms: a line-based name=value dump and an
 * XML-like markup. The public Packet methods all hand their work to a private DataBank. DataBank
 * keeps each kind of entry in an insertion-ordered list plus a hashtable from upper-cased name to
 * list index. Text input runs a small per-word state machine over TextParse, while markup input is
 * driven by MyXML callbacks into MarkupItem, with a MarkupState object carrying the nesting flags
 * between calls. Nested Packet objects can be stored as values or array elements and are written
 * out and read back recursively in markup.
 */
using System;
using System.Collections;

namespace Library {
    /// <summary>
    /// Mutable collection of values, arrays, and tags.
    /// Packets can be stored as a string, or in a markup language (XML).
    /// </summary>

    public class Packet {

        /// <summary>
        /// One named scalar entry; data may hold any object, including a nested Packet, and starts
        /// as null.
        /// </summary>
        protected class DataValue {
            public String name;
            public Object data;
            public DataValue(String n) {
                name = n;
                data = null;
            }
        }

        /// <summary>
        /// One named array entry backed by an ArrayList that grows on demand; elements never
        /// written stay null.
        /// </summary>
        protected class DataArray {
            public String name;
            private ArrayList l_data;
            public DataArray(String n) {
                name = n;
                l_data = new ArrayList();
            }

            public void Clear() {
                l_data.Clear();
            }

            public int Count {
                get {
                    return l_data.Count;
                }
            }

            /// <summary>
            /// Negative indexes throw, but reading past the end returns null instead of throwing,
            /// so callers cannot tell an unset slot from one holding null.
            /// </summary>
            public Object Get(int i) {
                Object r = null;
                if (i < 0) throw new Exception("Library.Packet - Invalid array index");
                if (i < l_data.Count) r = l_data[i];
                return r;
            }
            /// <summary>
            /// Writing beyond the end first pads with nulls, e.g. Set(3, x) on an empty array
            /// leaves [null, null, null, x] with Count 4.
            /// </summary>
            public void Set(int i, Object d) {
                if (i < 0) throw new Exception("Library.Packet - Invalid array index");
                while (i >= l_data.Count) l_data.Add(null);
                l_data[i] = d;
            }
        }

        /// <summary>
        /// Holds all entries of one Packet. For each kind, the list keeps insertion order and the
        /// hashtable maps the upper-cased name to its list index; both must be changed together so
        /// the stored indexes stay correct.
        /// </summary>
        protected class DataBank {
            ArrayList l_value;
            ArrayList l_array;
            Hashtable h_value;
            Hashtable h_array;
            public DataBank() {
                l_value = new ArrayList();
                l_array = new ArrayList();
                h_value = new Hashtable();
                h_array = new Hashtable();
            }
            public void Clear() {
                l_value.Clear();
                l_array.Clear();
                h_value.Clear();
                h_array.Clear();
            }

            /// <summary>
            /// Lookup trims the name and matches it case-insensitively; a missing name throws
            /// rather than returning null.
            /// </summary>
            public DataValue GetValue(String name) {
                DataValue r = null;
                String k = name.Trim();
                int n = FindValue(k);
                if(n == -1) throw new Exception("Library.Packet - Value \"" + k + "\" not found");
                r = (DataValue)l_value[n];
                return r;
            }
            public DataArray GetArray(String name) {
                DataArray r = null;
                String k = name.Trim();
                int n = FindArray(k);
                if (n == -1) throw new Exception("Library.Packet - Array \"" + k + "\" not found");
                r = (DataArray)l_array[n];
                return r;
            }
            /// <summary>
            /// Returns the existing entry when the name is already present, keeping its first
            /// spelling, e.g. setting "abc" after "ABC" updates the "ABC" entry. Only new names are
            /// validated, and the hash gets the index the new entry will occupy at the end of the
            /// list.
            /// </summary>
            public DataValue SetValue(String name) {
                DataValue r = null;
                String k = name.Trim();
                int n = FindValue(k);
                if (n == -1) {
                    Validate(k);
                    h_value[k.ToUpper()] = l_value.Count;
                    r = new DataValue(k);
                    l_value.Add(r);
                }
                else r = (DataValue)l_value[n];
                return r;
            }
            /// <summary>
            /// Same find-or-create rule as SetValue but using the separate array list and hash, so
            /// a value and an array may share a name.
            /// </summary>
            public DataArray SetArray(String name) {
                DataArray r = null;
                String k = name.Trim();
                int n = FindArray(k);
                if (n == -1) {
                    Validate(k);
                    h_array[k.ToUpper()] = l_array.Count;
                    r = new DataArray(k);
                    l_array.Add(r);
                }
                else r = (DataArray)l_array[n];
                return r;
            }

            /// <summary>
            /// Joins names with tabs and splits them back; Validate keeps tabs out of names, so the
            /// split yields exactly one entry per value, and an empty bank yields a zero-length
            /// array.
            /// </summary>
            public String[] ListValue() {
                String[] r = new String[0];
                String t = String.Empty;
                int p = l_value.Count;
                for (int i = 0; i < p; i++) {
                    DataValue v = (DataValue)l_value[i];
                    if (t.Length > 0) t += '\t';
                    t += v.name;
                }
                if(t.Length > 0) r = t.Split('\t');
                return r;
            }
            public String[] ListArray() {
                String[] r = new String[0];
                String t = String.Empty;
                int p = l_array.Count;
                for (int i = 0; i < p; i++) {
                    DataArray a = (DataArray)l_array[i];
                    if (t.Length > 0) t += '\t';
                    t += a.name;
                }
                if (t.Length > 0) r = t.Split('\t');
                return r;
            }

            /// <summary>
            /// Removing from the list shifts every later entry down one place, so the whole hash is
            /// rebuilt from the list; e.g. dropping b from [a, b, c] leaves c at index 1.
            /// </summary>
            public void DropValue(String name) {
                String k = name.Trim();
                int n = FindValue(k);
                if (n == -1) throw new Exception("Library.Packet - Value \"" + k + "\" not found");
                l_value.RemoveAt(n);
                h_value.Clear();
                int p = l_value.Count;
                for (int i = 0; i < p; i++) {
                    DataValue v = (DataValue)l_value[i];
                    h_value[v.name.ToUpper()] = i;
                }
            }
            public void DropArray(String name) {
                String k = name.Trim();
                int n = FindArray(k);
                if (n == -1) throw new Exception("Library.Packet - Array \"" + k + "\" not found");
                l_array.RemoveAt(n);
                h_array.Clear();
                int p = l_array.Count;
                for (int i = 0; i < p; i++) {
                    DataArray a = (DataArray)l_array[i];
                    h_array[a.name.ToUpper()] = i;
                }
            }

            /// <summary>
            /// Uses the same trimmed, case-insensitive lookup as GetValue but reports absence as
            /// false instead of throwing.
            /// </summary>
            public bool TestValue(String name) {
                bool r = true;
                String k = name.Trim();
                int n = FindValue(k);
                if (n == -1) r = false;
                return r;
            }
            public bool TestArray(String name) {
                bool r = true;
                String k = name.Trim();
                int n = FindArray(k);
                if (n == -1) r = false;
                return r;
            }

            /// <summary>
            /// Writes one CRLF-terminated line per entry, all values before all arrays, each in
            /// list order, e.g. A="1" followed by B={"x",}.
            /// </summary>
            public String TextOut() {
                String r = String.Empty;
                int p = l_value.Count;
                for (int i = 0; i < p; i++) {
                    DataValue v = (DataValue)l_value[i];
                    r += v.name + "=" + TextValue(v.data) + "\r\n";
                }
                p = l_array.Count;
                for (int i = 0; i < p; i++) {
                    DataArray a = (DataArray)l_array[i];
                    r += a.name + "=" + TextArray(a) + "\r\n";
                }
                return r;
            }
            /// <summary>
            /// Parses the TextOut format one word at a time. State i is 0 for a name, 1 for the
            /// equals sign, 2 for a quoted value or an opening brace, 3 for an array element, comma
            /// or closing brace, and 4 for a comma or closing brace after an element. A line must
            /// end exactly where its entry ends, checked through EndOfLine after each word. Parsed
            /// entries are merged into the bank rather than replacing it, and errors from SetValue
            /// or SetArray get the line number appended.
            /// </summary>
            public void TextIn(String t) {
                String n = String.Empty;
                int i = 0;
                TextParse p = new TextParse();
                p.FileText(t);
                while (!p.EndOfFile) {
                    int line = p.LineNumber;
                    TextParseWord w = p.NextWord();
                    switch (i) {
                        case 0:
                            // A name standing alone at the end of a line is refused.
                            if (p.EndOfLine) throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                            n = w.text;
                            i = 1;
                            break;
                        case 1:
                            if (String.Compare(w.text, "=", true) == 0) {
                                if (p.EndOfLine) {
                                    try {
                                        // An equals sign ending the line stores a null value,
                                        // matching the empty text TextValue writes for null.
                                        SetValue(n).data = null;
                                    }
                                    catch (Exception e) {
                                        throw new Exception(e.Message + " in line " + line.ToString());
                                    }
                                    n = String.Empty;
                                    i = 0;
                                }
                                else i = 2;
                            }
                            else throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                            break;
                        case 2:
                            // An opening brace must be followed by more words on the same line.
                            if (String.Compare(w.text, "{", true) == 0) {
                                if (p.EndOfLine) throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                                i = 3;
                            }
                            else if (p.EndOfLine) {
                                try {
                                    // A single word ending the line becomes the value, stored as
                                    // w.data from the TextParse word.
                                    SetValue(n).data = w.data;
                                }
                                catch (Exception e) {
                                    throw new Exception(e.Message + " in line " + line.ToString());
                                }
                                n = String.Empty;
                                i = 0;
                            }
                            else throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                            break;
                        case 3:
                            // A closing brace in state 3 follows either the opening brace or a
                            // comma, so it appends a null element: "{}" gives one null element and
                            // {"x",} gives [x, null].
                            if (String.Compare(w.text, "}", true) == 0) {
                                if (p.EndOfLine) {
                                    try {
                                        DataArray a = SetArray(n);
                                        a.Set(a.Count, null);
                                    }
                                    catch (Exception e) {
                                        throw new Exception(e.Message + " in line " + line.ToString());
                                    }
                                    n = String.Empty;
                                    i = 0;
                                }
                                else throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                            }
                            else {
                                if (p.EndOfLine) throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                                // A comma with no element before it stands for a null element, the
                                // same empty slot TextArray writes for null.
                                if (String.Compare(w.text, ",", true) == 0) {
                                    try {
                                        DataArray a = SetArray(n);
                                        a.Set(a.Count, null);
                                    }
                                    catch (Exception e) {
                                        throw new Exception(e.Message + " in line " + line.ToString());
                                    }
                                }
                                else {
                                    try {
                                        DataArray a = SetArray(n);
                                        // Each element is appended at the current end with
                                        // Set(Count, ...), so elements keep their written order
                                        // and follow any entries the array already held.
                                        a.Set(a.Count, w.data);
                                    }
                                    catch (Exception e) {
                                        throw new Exception(e.Message + " in line " + line.ToString());
                                    }
                                    // After a real element, only a comma or a closing brace may
                                    // come next.
                                    i = 4;
                                }
                            }
                            break;
                        // Here a comma returns to state 3 for another element, and a closing brace
                        // must end the line.
                        case 4:
                            if (String.Compare(w.text, "}", true) == 0) {
                                if (p.EndOfLine) {
                                    n = String.Empty;
                                    i = 0;
                                }
                                else throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                            }
                            else {
                                if (p.EndOfLine) throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                                if (String.Compare(w.text, ",", true) == 0) i = 3;
                                else throw new Exception("Library.Packet - Invalid format in line " + line.ToString());
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// Builds markup for the bank's contents only; the caller supplies the enclosing root
            /// element. Null values become empty elements, nested Packets are written recursively
            /// inside a &lt;Packet&gt; wrapper under a Type="Packet" element, and other values
            /// become a Data attribute with an optional Type attribute.
            /// </summary>
            public String MarkupOut(bool has_type) {
                String r = String.Empty;
                int i, n, x, p;
                n = l_value.Count;
                for (x = 0; x < n; x++) {
                    DataValue v = (DataValue)l_value[x];
                    if (v.data == null) {
                        r += "\t<" + v.name + "/>\r\n";
                    }
                    else if (v.data is Packet) {
                        r += "\t<" + v.name + " Type=\"Packet\">\r\n<Packet>\r\n";
                        r += ((Packet)(v.data)).MarkupOut(has_type);
                        r += "</Packet>\r\n\t</" + v.name + ">\r\n";
                    }
                    else {
                        String t = String.Empty;
                        String d = String.Empty;
                        Format(v.data, ref t, ref d);
                        d = HtmlEscape(d);
                        // The Type attribute is always written when has_type is set; otherwise it
                        // is written only for a String whose text AutoType.Test reports as some
                        // other type, so a reader can tell that text is meant to stay a string.
                        if (has_type || (t == "String" && AutoType.Test(d) != "String")) {
                            r += "\t<" + v.name + " Type=\"" + t + "\" Data=\"" + d + "\"/>\r\n";
                        }
                        else {
                            r += "\t<" + v.name + " Data=\"" + d + "\"/>\r\n";
                        }
                    }
                }
                n = l_array.Count;
                for (x = 0; x < n; x++) {
                    DataArray a = (DataArray)l_array[x];
                    p = a.Count;
                    r += "\t<" + a.name + ">\r\n";
                    // Array elements are written as tags named underscore plus index, e.g. _2;
                    // null elements are skipped, and the index in the tag name lets MarkupItem put
                    // the others back in their positions.
                    for (i = 0; i < p; i++) {
                        Object d = a.Get(i);
                        if (d != null) {
                            String s = "_" + i.ToString();
                            if (d is Packet) {
                                r += "\t\t<" + s + " Type=\"Packet\">\r\n<Packet>\r\n";
                                r += ((Packet)(d)).MarkupOut(has_type);
                                r += "</Packet>\r\n\t\t</" + s + ">\r\n";
                            }
                            else {
                                String type = String.Empty;
                                String text = String.Empty;
                                Format(d, ref type, ref text);
                                text = HtmlEscape(text);
                                if (has_type || (type == "String" && AutoType.Test(text) != "String")) {
                                    r += "\t\t<" + s + " Type=\"" + type + "\" Data=\"" + text + "\"/>\r\n";
                                }
                                else {
                                    r += "\t\t<" + s + " Data=\"" + text + "\"/>\r\n";
                                }
                            }
                        }
                    }
                    r += "\t</" + a.name + ">\r\n";
                }
                return r;
            }
            /// <summary>
            /// Reads markup text, skipping everything until the first start tag named r, compared
            /// without regard to case.
            /// </summary>
            public void MarkupIn(String t, String r) {
                MyXML x = new MyXML();
                x.FileText(t);
                x.Parse(new EventMyXMLItem(MarkupItem), new MarkupState(r));
            }
            /// <summary>
            /// Parses an already-loaded MyXML with root "Packet", the wrapper name MarkupOut puts
            /// around nested packets.
            /// </summary>
            public void MarkupIn(MyXML p) {
                p.Parse(new EventMyXMLItem(MarkupItem), new MarkupState("Packet"));
            }
            /// <summary>
            /// Called for each markup item. Until the root start tag is seen, everything is
            /// skipped; inside it, start tags open arrays or nested packets, empty tags carry
            /// values or array elements, and stop tags close whichever of nested packet, array or
            /// root is innermost according to the flags in MarkupState.
            /// </summary>
            private void MarkupItem(Object user, Object item) {
                MarkupState u = (MarkupState)user;
                if (u.open) {
                    if (item is MyXMLTagStart) {
                        MyXMLTagStart tag = (MyXMLTagStart)item;
                        String n = tag.name;
                        String t = tag.list.Get("Type", String.Empty, "String").GetString();
                        // A start tag with no Type is taken as an array, matching the plain <name>
                        // element MarkupOut writes for arrays.
                        if (t.Length == 0) t = "Array";
                        switch (t) {
                            case "Packet":
                                Packet p = new Packet();
                                // The nested packet reads its own contents through tag.parent,
                                // starting at the <Packet> wrapper that MarkupOut writes.
                                p.bank.MarkupIn(tag.parent);
                                if (u.array) {
                                    // Inside an array every element name must be an underscore
                                    // followed by an integer; e.g. _3 goes to index 3, with the
                                    // array padded by nulls up to it.
                                    if (n[0] != '_') throw new Exception("Library.Packet - Markup error {Element \"" + n + "\" must be in the root}");
                                    int i = 0;
                                    try {
                                        i = Convert.ToInt32(n.Substring(1));
                                    }
                                    catch (Exception) {
                                        throw new Exception("Library.Packet - Markup error {Array index \"" + n + "\" is invalid}");
                                    }
                                    u.currentArray.Set(i, p);
                                }
                                else {
                                    SetValue(n).data = p;
                                }
                                // Marks that the next stop tag closes this nested-packet element,
                                // not the enclosing array or root.
                                u.packet = true;
                                break;
                            case "Array":
                                // Arrays cannot nest, because there is only one currentArray slot.
                                if (u.array) throw new Exception("Library.Packet - Markup error {Array \"" + n + "\" must be in the root}");
                                // SetArray reuses an existing array of that name, so elements read
                                // here overwrite or extend it rather than replacing it.
                                DataArray a = SetArray(n);
                                u.currentArray = a;
                                u.array = true;
                                break;
                            default:
                                throw new Exception("Library.Packet - Markup error {Element \"" + tag.name + "\" has an unknown type");
                        }
                    }
                    else if (item is MyXMLTagEmpty) {
                        MyXMLTagEmpty empty = (MyXMLTagEmpty)item;
                        String n = empty.name;
                        String t = empty.list.Get("Type", String.Empty, "String").GetString();
                        Object o = null;
                        // Without a Data attribute o stays null, so <name/> reads back as a null
                        // value.
                        MyXMLAtt att = empty.list.Find("Data");
                        if (att != null) {
                            // With no Type attribute, the type is taken from att.type as MyXMLAtt
                            // reports it; unknown type names fall back to the string text.
                            if (t.Length == 0) t = att.type;
                            switch (t) {
                                case "String":
                                    o = att.GetString();
                                    break;
                                case "Int16":
                                    o = att.GetInt16();
                                    break;
                                case "Int32":
                                    o = att.GetInt32();
                                    break;
                                case "Int64":
                                    o = att.GetInt64();
                                    break;
                                case "Single":
                                    o = att.GetSingle();
                                    break;
                                case "Double":
                                    o = att.GetDouble();
                                    break;
                                case "Decimal":
                                    o = att.GetDecimal();
                                    break;
                                case "Boolean":
                                    o = att.GetBoolean();
                                    break;
                                case "DateTime":
                                    o = att.GetDateTime();
                                    break;
                                default:
                                    o = att.GetString();
                                    break;
                            }
                        }
                        // Array elements follow the same underscore-and-index rule as nested
                        // packets above.
                        if (u.array) {
                            if (n[0] != '_') throw new Exception("Library.Packet - Markup error {Element \"" + n + "\" must be in the root}");
                            int i = 0;
                            try {
                                i = Convert.ToInt32(n.Substring(1));
                            }
                            catch (Exception) {
                                throw new Exception("Library.Packet - Markup error {Array index \"" + n + "\" is invalid}");
                            }
                            u.currentArray.Set(i, o);
                        }
                        else {
                            SetValue(n).data = o;
                        }
                    }
                    else if (item is MyXMLTagStop) {
                        // Stop tags are matched by flags only, not by names: the first clears the
                        // nested-packet flag, then the array flag, and only then the root, after
                        // which later items are skipped until another root start tag reopens
                        // reading.
                        if (u.packet) u.packet = false;
                        else if (u.array) u.array = false;
                        else u.open = false;
                    }
                }
                else {
                    if (item is MyXMLTagStart) {
                        MyXMLTagStart o = (MyXMLTagStart)item;
                        String n = o.name;
                        // Comparison ignores case, so a root of "packet" matches <Packet>.
                        if (String.Compare(n, u.root, true) == 0) u.open = true;
                    }
                }
            }
            /// <summary>
            /// Parse state passed through MyXML to MarkupItem: root is the tag that starts reading,
            /// open says reading has begun, packet and array say a nested packet element or an
            /// array element is open, and currentArray receives array elements.
            /// </summary>
            protected class MarkupState {
                public String root;
                public bool open;
                public bool packet;
                public bool array;
                public DataArray currentArray;
                public MarkupState(String r) {
                    root = r;
                    open = false;
                    packet = false;
                    array = false;
                    currentArray = null;
                }
            }
            /// <summary>
            /// Accepts only nonempty names of ASCII letters, digits and underscore; the name has
            /// already been trimmed, so inner spaces or an all-space name are refused.
            /// </summary>
            private void Validate(String n) {
                bool bad = false;
                int l = n.Length;
                if (l == 0) bad = true;
                else {
                    for (int i = 0; i < l; i++) {
                        char c = n[i];
                        if (c >= '0' && c <= '9' || c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c == '_') continue;
                        bad = true;
                        break;
                    }
                }
                if (bad) throw new Exception("Library.Packet - Name \"" + n + "\" invalid");
            }

            /// <summary>
            /// Returns the list index stored for the upper-cased name, or -1 when the hashtable
            /// holds no entry for it.
            /// </summary>
            private int FindValue(String n) {
                Object o = h_value[n.ToUpper()];
                if (o == null) o = -1;
                return (int)o;
            }
            private int FindArray(String n) {
                Object o = h_array[n.ToUpper()];
                if (o == null) o = -1;
                return (int)o;
            }

            /// <summary>
            /// Null becomes empty text; anything else is formatted, escaped and wrapped in double
            /// quotes, e.g. the Int32 5 is written as "5" with its quotes.
            /// </summary>
            private String TextValue(Object data) {
                String r;
                if (data == null) r = String.Empty;
                else {
                    String t = String.Empty;
                    String d = String.Empty;
                    Format(data, ref t, ref d);
                    d = TextEscape(d);
                    r = '\"' + d + '\"';
                }
                return r;
            }
            /// <summary>
            /// Elements are comma-separated inside braces with null elements left empty, e.g. [x,
            /// null, y] becomes {"x",,"y"}.
            /// </summary>
            private String TextArray(DataArray d) {
                String r = String.Empty;
                r += '{';
                int p = d.Count;
                for (int i = 0; i < p; i++) {
                    if (i > 0) r += ',';
                    r += TextValue(d.Get(i));
                }
                r += '}';
                return r;
            }

            /// <summary>
            /// Maps a value to a type name and its text; types not listed are stored as String
            /// using ToString.
            /// </summary>
            private void Format(Object data, ref String type, ref String text) {
                if (data is String) {
                    type = "String";
                    text = data.ToString();
                }
                else if (data is Int16) {
                    type = "Int16";
                    text = data.ToString();
                }
                else if (data is Int32) {
                    type = "Int32";
                    text = data.ToString();
                }
                else if (data is Int64) {
                    type = "Int64";
                    text = data.ToString();
                }
                else if (data is Single) {
                    type = "Single";
                    text = data.ToString();
                    // A whole-number float would print without a decimal point, e.g. Double 3 as
                    // "3"; appending ".0" makes the text "3.0" so AutoType no longer reads it as
                    // an integer.
                    if (AutoType.Test(text).StartsWith("Int")) text += ".0";
                }
                else if (data is Double) {
                    type = "Double";
                    text = data.ToString();
                    if (AutoType.Test(text).StartsWith("Int")) text += ".0";
                }
                else if (data is Decimal) {
                    type = "Decimal";
                    text = data.ToString();
                    if (AutoType.Test(text).StartsWith("Int")) text += ".0";
                }
                else if (data is Boolean) {
                    type = "Boolean";
                    text = data.ToString();
                }
                else if (data is DateTime) {
                    type = "DateTime";
                    // The "G" pattern is the current culture's short date followed by long time.
                    text = ((DateTime)data).ToString("G");
                }
                else {
                    type = "String";
                    text = data.ToString();
                }
            }

            /// <summary>
            /// The ampersand is replaced first so the ampersands introduced by later replacements
            /// are not escaped again; line breaks become character references so they survive
            /// inside an attribute value.
            /// </summary>
            private String HtmlEscape(String t) {
                t = t.Replace("&", "&amp;");
                t = t.Replace("\n", "&#xA;");
                t = t.Replace("\r", "&#xD;");
                t = t.Replace(">", "&gt;");
                t = t.Replace("<", "&lt;");
                t = t.Replace("\"", "&quot;");
                return t;
            }
            /// <summary>
            /// Backslash-escapes quotes, backslashes, tabs and line breaks so each value stays on
            /// one line and inside its quotes in TextOut.
            /// </summary>
            private String TextEscape(String t) {
                String r = String.Empty;
                int n = t.Length;
                for (int i = 0; i < n; i++) {
                    char c = t[i];
                    switch (c) {
                        case '\'':
                            r += "\\\'";
                            break;
                        case '\"':
                            r += "\\\"";
                            break;
                        case '\\':
                            r += "\\\\";
                            break;
                        case '\t':
                            r += "\\t";
                            break;
                        case '\r':
                            r += "\\r";
                            break;
                        case '\n':
                            r += "\\n";
                            break;
                        default:
                            r += c;
                            break;
                    }
                }
                return r;
            }
        }

        /// <summary>
        /// bank holds all entries; Tag is a free slot for the caller that nothing else in this
        /// class reads, so it is neither serialized nor copied by Import.
        /// </summary>
        DataBank bank;
        public Object Tag;

        public Packet() {
            bank = new DataBank();
            Tag = null;
        }

        /// <summary>
        /// Resets the packet to its empty state.
        /// </summary>
        public void Reset() {
            // Empties both values and arrays; Tag is left as it is.
            bank.Clear();
        }

        /// <summary>
        /// Imports a packet into this packet
        /// </summary>
        /// <param name="p"></param>
        public void Import(Packet p) {
            // Copies p by writing its markup with full type attributes and reading it back under a
            // <Packet> root, so entries merge into this packet, existing names are overwritten,
            // and nested packets become new Packet objects rather than shared references.
            String t = "Packet";
            MarkupIn("<" + t + ">" + p.MarkupOut(true) + "</" + t + ">", t);
        }

        /// <summary>
        /// Returns the requested value.
        /// </summary>
        /// <param name="name"></param>
        /// <returns>If the value is not found, an exception is thrown.</returns>
        public Object GetData(String name) {
            // Throws when the name is missing; an existing value set to null returns null.
            return bank.GetValue(name).data;
        }
        /// <summary>
        /// Returns the requested element from the requested array.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="index"></param>
        /// <returns>If the array is not found, an exception is thrown.</returns>
        public Object GetData(String name, int index) {
            // Throws when the array is missing or the index is negative; an index at or past the
            // end returns null.
            return bank.GetArray(name).Get(index);
        }

        public String GetString(String name) {
            String r = String.Empty;
            try {
                // Any failure, including a missing name, is swallowed and the empty string is
                // returned; Convert.ToString also turns null into the empty string.
                r = Convert.ToString(GetData(name));
            }
            catch(Exception) { }
            return r;
        }
        public String GetString(String name, int index) {
            String r = String.Empty;
            try {
                r = Convert.ToString(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        public Int16 GetInt16(String name) {
            Int16 r = 0;
            try {
                // Missing names, bad indexes and failed conversions all give 0, so a failure
                // cannot be told apart from a stored 0; the other numeric getters below follow the
                // same pattern.
                r = Convert.ToInt16(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public Int16 GetInt16(String name, int index) {
            Int16 r = 0;
            try {
                r = Convert.ToInt16(GetData(name, index));
            }
            catch(Exception) { }
            return r;
        }

        public Int32 GetInt32(String name) {
            Int32 r = 0;
            try {
                r = Convert.ToInt32(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public Int32 GetInt32(String name, int index) {
            Int32 r = 0;
            try {
                r = Convert.ToInt32(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        public Int64 GetInt64(String name) {
            Int64 r = 0;
            try {
                r = Convert.ToInt64(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public Int64 GetInt64(String name, int index) {
            Int64 r = 0;
            try {
                r = Convert.ToInt64(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        public Single GetSingle(String name) {
            Single r = 0.0f;
            try {
                r = Convert.ToSingle(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public Single GetSingle(String name, int index) {
            Single r = 0.0f;
            try {
                r = Convert.ToSingle(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        public Double GetDouble(String name) {
            Double r = 0.0;
            try {
                r = Convert.ToDouble(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public Double GetDouble(String name, int index) {
            Double r = 0.0;
            try {
                r = Convert.ToDouble(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        public Decimal GetDecimal(String name) {
            Decimal r = 0;
            try {
                r = Convert.ToDecimal(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public Decimal GetDecimal(String name, int index) {
            Decimal r = 0;
            try {
                r = Convert.ToDecimal(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        public Boolean GetBoolean(String name) {
            Boolean r = false;
            try {
                // Returns false on any failure; Convert.ToBoolean accepts "True" and "False" text
                // without regard to case.
                r = Convert.ToBoolean(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public Boolean GetBoolean(String name, int index) {
            Boolean r = false;
            try {
                r = Convert.ToBoolean(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        public DateTime GetDateTime(String name) {
            // Unlike the other getters, the fallback is the current local time, taken before the
            // lookup.
            DateTime r = DateTime.Now;
            try {
                r = Convert.ToDateTime(GetData(name));
            }
            catch (Exception) { }
            return r;
        }
        public DateTime GetDateTime(String name, int index) {
            DateTime r = DateTime.Now;
            try {
                r = Convert.ToDateTime(GetData(name, index));
            }
            catch (Exception) { }
            return r;
        }

        /// <summary>
        /// Sets a value.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="name"></param>
        public void SetData(Object data, String name) {
            // Creates the value if needed, validating a new name; an existing entry keeps its
            // first spelling.
            bank.SetValue(name).data = data;
        }
        /// <summary>
        /// Sets the requested element of the requested array.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="name"></param>
        /// <param name="index"></param>
        public void SetData(Object data, String name, int index) {
            // Creates the array if needed and pads it with nulls up to index; a negative index
            // throws.
            bank.SetArray(name).Set(index, data);
        }

        /// <summary>
        /// Gets or sets the value with the specified name.
        /// </summary>
        public Object this[String name] {
            get {
                return GetData(name);
            }
            set {
                SetData(value, name);
            }
        }
        /// <summary>
        /// Gets or sets the element from the requested array with the specified index.
        /// </summary>
        public Object this[String name, int index] {
            get {
                return GetData(name, index);
            }
            set {
                SetData(value, name, index);
            }
        }

        /// <summary>
        /// Returns a list of the value names.
        /// </summary>
        /// <returns></returns>
        public String[] ListValue() {
            return bank.ListValue();
        }
        /// <summary>
        /// Returns a list of the array names.
        /// </summary>
        /// <returns></returns>
        public String[] ListArray() {
            return bank.ListArray();
        }

        /// <summary>
        /// Deletes the specified value.
        /// </summary>
        public void DropValue(String name) {
            bank.DropValue(name);
        }
        /// <summary>
        /// Deletes the specified array.
        /// </summary>
        public void DropArray(String name) {
            bank.DropArray(name);
        }
        /// <summary>
        /// Tests for the existance of a value.
        /// </summary>
        public bool TestValue(String name) {
            return bank.TestValue(name);
        }
        /// <summary>
        /// Tests for the existance of an array.
        /// </summary>
        public bool TestArray(String name) {
            return bank.TestArray(name);
        }
        /// <summary>
        /// Returns the number of elements in the specified array.
        /// </summary>
        public int SizeArray(String name) {
            // Throws when the array is missing; Count includes null padding slots.
            return bank.GetArray(name).Count;
        }

        /// <summary>
        /// Gets a text dump of the packet.
        /// </summary>
        /// <returns></returns>
        public String TextOut() {
            return bank.TextOut();
        }
        /// <summary>
        /// Imports the packet from a text dump.
        /// </summary>
        /// <param name="text"></param>
        public void TextIn(String text) {
            // Entries are merged into the current contents; call Reset first to replace them.
            bank.TextIn(text);
        }

        /// <summary>
        /// Gets a markup dump of the packet.
        /// </summary>
        /// <param name="has_type">Set if type strings are required.</param>
        /// <returns></returns>
        public String MarkupOut(bool has_type) {
            // The output has no root element; MarkupIn needs one wrapped around it, as Import
            // does.
            return bank.MarkupOut(has_type);
        }
        /// <summary>
        /// Imports the packet from a markup dump.
        /// </summary>
        /// <param name="text">The markup dump to import.</param>
        /// <param name="root">The tag to begin importing.</param>
        public void MarkupIn(String text, String root) {
            // root names the enclosing element to read, e.g. "Packet" for text built the way
            // Import builds it.
            bank.MarkupIn(text, root);
        }
    } // Packet
} // Library
