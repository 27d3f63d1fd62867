// Stand-in for the SimpleJSON library's node types (JSONNode, JSONClass, JSONArray, JSONData);
// the library's JSON.Parse front door is the game's own src/Assets/SimpleJSON/JSON.cs, which calls JSONNode.Parse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// Parse reads text by hand into JSONClass, JSONArray and JSONData nodes and keeps object keys
	/// in the order they came. Numbers and booleans stay text, and ToString writes them back
	/// quoted.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] { get { return new JSONLazy(); } set { throw new InvalidOperationException(GetType().Name + " has no keys"); } }
		public virtual string Value { get { return ""; } set { throw new InvalidOperationException(GetType().Name + " has no value"); } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }
		public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
		public virtual void Add(string key, JSONNode item) { throw new InvalidOperationException(GetType().Name + " cannot hold items"); }
		public void Add(JSONNode item) { Add(null, item); }

		public int AsInt { get { int v; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; } }
		public bool AsBool { get { bool v; return bool.TryParse(Value, out v) ? v : AsInt != 0; } }
		public JSONArray AsArray { get { return this as JSONArray; } }

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode n) { return n == null ? null : n is JSONData ? n.Value : n.ToString(); }

		// a missing key reads as a node equal to null, as the library's does
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = a is null || a is JSONLazy, bNull = b is null || b is JSONLazy;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}

		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			int pos = 0;
			JSONNode node = ParseValue(aJSON, ref pos);
			SkipSpace(aJSON, ref pos);
			if (pos != aJSON.Length) throw new FormatException("JSON: unexpected text at " + pos);
			return node;
		}

		static void SkipSpace(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

		static void Expect(string s, ref int p, char c)
		{
			SkipSpace(s, ref p);
			if (p >= s.Length || s[p] != c) throw new FormatException("JSON: expected '" + c + "' at " + p);
			p++;
		}

		static JSONNode ParseValue(string s, ref int p)
		{
			SkipSpace(s, ref p);
			if (p >= s.Length) throw new FormatException("JSON: unexpected end");
			char c = s[p];
			if (c == '{')
			{
				var obj = new JSONClass();
				p++;
				SkipSpace(s, ref p);
				if (p < s.Length && s[p] == '}') { p++; return obj; }
				while (true)
				{
					SkipSpace(s, ref p);
					string key = ParseString(s, ref p);
					Expect(s, ref p, ':');
					obj[key] = ParseValue(s, ref p);
					SkipSpace(s, ref p);
					if (p < s.Length && s[p] == ',') { p++; continue; }
					Expect(s, ref p, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				var arr = new JSONArray();
				p++;
				SkipSpace(s, ref p);
				if (p < s.Length && s[p] == ']') { p++; return arr; }
				while (true)
				{
					arr.Add(ParseValue(s, ref p));
					SkipSpace(s, ref p);
					if (p < s.Length && s[p] == ',') { p++; continue; }
					Expect(s, ref p, ']');
					return arr;
				}
			}
			if (c == '"') return new JSONData(ParseString(s, ref p));
			int start = p;
			while (p < s.Length && ",:]} \t\r\n".IndexOf(s[p]) < 0) p++;
			if (p == start) throw new FormatException("JSON: unexpected '" + c + "' at " + p);
			string token = s.Substring(start, p - start);
			return token == "null" ? new JSONLazy() : new JSONData(token);
		}

		static string ParseString(string s, ref int p)
		{
			if (p >= s.Length || s[p] != '"') throw new FormatException("JSON: expected a string at " + p);
			var sb = new StringBuilder();
			for (p++; p < s.Length; p++)
			{
				char c = s[p];
				if (c == '"') { p++; return sb.ToString(); }
				if (c != '\\') { sb.Append(c); continue; }
				if (++p >= s.Length) break;
				switch (s[p])
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(p + 1, 4), NumberStyles.HexNumber)); p += 4; break;
					default: sb.Append(s[p]); break;
				}
			}
			throw new FormatException("JSON: unterminated string");
		}
	}

	public class JSONData : JSONNode
	{
		string value;
		public JSONData(string v) { value = v; }
		public override string Value { get { return value; } set { this.value = value; } }
		public override string ToString() { return Quote(value); }
	}

	// what reading a missing key gives: empty, and == null
	public class JSONLazy : JSONNode
	{
		/// <summary>
		/// The library's lazy creator adds itself to its parent when a key or value is assigned
		/// through it. This node has no parent, so such an assignment throws from the base setters.
		/// </summary>
		public override string ToString() { return "null"; }
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();
		readonly List<string> order = new List<string>();

		public override JSONNode this[string key]
		{
			get { JSONNode n; return items.TryGetValue(key, out n) ? n : new JSONLazy(); }
			set { Add(key, value); }
		}
		public override int Count { get { return order.Count; } }
		public override IEnumerable<JSONNode> Children { get { return order.Select(k => items[k]).ToList(); } }
		public override void Add(string key, JSONNode item)
		{
			key = key ?? Guid.NewGuid().ToString();
			if (!items.ContainsKey(key)) order.Add(key);
			items[key] = item;
		}
		public override string ToString()
		{
			return "{" + string.Join(",", order.Select(k => Quote(k) + ":" + Text(items[k]))) + "}";
		}
		internal static string Text(JSONNode n) { return n is null ? "null" : n.ToString(); }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[string key] { get { return new JSONLazy(); } set { items.Add(value); } }
		public override int Count { get { return items.Count; } }
		public override IEnumerable<JSONNode> Children { get { return items.ToList(); } }
		public override void Add(string key, JSONNode item) { items.Add(item); }
		public override string ToString() { return "[" + string.Join(",", items.Select(JSONClass.Text)) + "]"; }
	}
}
