/*
 * Parses three-part numeric versions with optional alphanumeric suffixes and tests them against
 * ranges written as text. Ver reads "X.Y.Z" plus suffix tokens, but its equality and ordering use
 * only X, Y and Z. Range turns text such as "1.2 - 3" into two Ver bounds. It fills missing parts
 * of the start with 0 and of the end with int.MaxValue, so "3" as an end covers every 3.y.z.
 * Ranges collects every range match found in a string, and its In succeeds if any one of them
 * holds.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Ver
{
	public struct Range : IFormattable
	{
		Ver start;
		Ver end;

		public Range(Ver v) : this()
		{
			SetRange (v, v);
		}

		public Range(Ver ver1, Ver ver2) : this()
		{
			SetRange (ver1, ver2);
		}

		/// <summary>
		/// The match is not anchored, so only the first range found in the string is used.
		/// </summary>
		public Range(string v) : this()
		{
			Ver start = new Ver();
			Ver end = new Ver();
			if (RegexMatchRange (v, ref start, ref end)) {
				SetRange (start, end);
			} else {
				throw new ArgumentException (string.Format("\"{0}\" is not a valid version range", v));
			}
		}

		public Range(string ver1, string ver2) : this(new Ver(ver1), new Ver(ver2))
		{
		}

		private enum FillingMethod {FLOOR, CEIL};
		private bool RegexMatchRange(string str, ref Ver start, ref Ver end)
		{
			Regex regex = new Regex (Regexps.RANGE);
			Match match = regex.Match(str);
			if (match.Success) {
				string v1 = match.Groups ["V1"].Value;
				// A lone version becomes both bounds, so "2" gives 2.0.0 to 2.MaxValue.MaxValue.
				string v2 = match.Groups ["V2"].Success ? match.Groups ["V2"].Value : v1;
				start = OptionalVerStrToVer (v1, FillingMethod.FLOOR);
				end = OptionalVerStrToVer (v2, FillingMethod.CEIL);
				return true;
			} else {
				return false;
			}
		}

		private Ver OptionalVerStrToVer(string str, FillingMethod filling)
		{
			Regex regex = new Regex (Regexps.X_WITH_YZ_OPTIONAL);
			Match match = regex.Match(str);
			int x = int.Parse(match.Groups["X"].Value); // x is allways exist
			Group yMatch = match.Groups["Y"];
			// With CEIL filling, "1.4" becomes 1.4.MaxValue, so every 1.4.z falls inside the
			// range.
			int y = yMatch.Success ? int.Parse(yMatch.Value) : (filling == FillingMethod.FLOOR ? 0 : int.MaxValue);
			Group zMatch = match.Groups["Z"];
			int z = zMatch.Success ? int.Parse(zMatch.Value) : (filling == FillingMethod.FLOOR ? 0 : int.MaxValue);
			return new Ver(x, y, z);
		}

		/// <summary>
		/// The constructors chain to this() so that the struct fields are assigned before this
		/// instance method may be called. The fields are set before the check, and the check
		/// compares X.Y.Z only.
		/// </summary>
		private void SetRange(Ver start, Ver end)
		{
			this.start = start;
			this.end = end;
			if (start > end) {
				throw new ArgumentException (string.Format ("Start version ({0}) is greater than end version ({1})", start, end));
			}
		}

		public bool In(Ver v)
		{
			// Both bounds are inclusive, and suffixes are ignored. For example, "1.2.3-beta" lies
			// inside "1.2.3 - 1.2.3".
			return start <= v && v <= end;
		}

		public override string ToString()
		{
			// Y and Z are capped at 99 so that MaxValue fills print compactly: range "1 - 2"
			// prints as "1.0.0 - 2.99.99". Real values of 99 or more also print as 99.
			Ver tstart = new Ver (start.X, start.Y >= 99 ? 99 : start.Y, start.Z >= 99 ? 99 : start.Z);
			Ver tend = new Ver (end.X, end.Y >= 99 ? 99 : end.Y, end.Z >= 99 ? 99 : end.Z);
			return string.Format ("{0} - {1}", tstart.ToString(), tend.ToString());
		}

		public string ToString(string format)
		{
			return this.ToString ();
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return this.ToString ();
		}
	}

	public struct Ranges : IFormattable
	{
		/// <summary>
		/// A default Ranges leaves this null, so In returns false and ToString returns "".
		/// </summary>
		Range[] range;

		public Ranges(string v)
		{
			List<Range> ranges = new List<Range> ();
			Regex regex = new Regex (Regexps.RANGE);
			// Each RANGE match is parsed again by Range(string), and text such as commas between
			// matches is skipped. For example, "1.0 - 1.5, 2" yields two ranges.
			for (Match match = regex.Match (v); match.Success; match = match.NextMatch()) {
				ranges.Add (new Range (match.Value));
			}
			this.range = ranges.ToArray ();
		}

		public bool In(Ver v)
		{
			if (range != null) {
				foreach (Range r in range) {
					if (r.In (v)) {
						return true;
					}
				}
			}
			return false;
		}

		public override string ToString()
		{
			if (range != null) {
				string[] rangesInStr = new string[range.Length];
				for (int i = 0; i < range.Length; i++) {
					rangesInStr [i] = range [i].ToString ();
				}
				return string.Join (", ", rangesInStr);
			}
			return "";
		}

		public string ToString(string format)
		{
			return this.ToString ();
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return this.ToString ();
		}
	}


	public struct Ver : IComparable, IFormattable
	{
		/// <summary>
		/// Instances made with new Ver() hold null arrays, so the properties and ToString need one
		/// of the explicit constructors first.
		/// </summary>
		int[] _xyz;
		string[] _suffix;

		public int X{ get { return _xyz [0]; } }

		public int Y{ get { return _xyz [1]; } }

		public int Z{ get { return _xyz [2]; } }

		public int SuffixCount { get { return _suffix.Length; } }

		public string Suffix(int index)
		{
			if (index < 0 || index >= _suffix.Length) {
				throw new ArgumentOutOfRangeException ();
			}
			return _suffix [index];
		}

		public Ver(string s)
		{
			// Leading whitespace is allowed. Everything after the third number is treated as
			// suffix text.
			Regex xyzRegex = new Regex ("^\\s*(\\d+)\\.(\\d+)\\.(\\d+)");
			Match xyzMatch = xyzRegex.Match (s);
			if (xyzMatch.Success) {
				_xyz = new int[3];
				for (int i = 0; i < 3; i++) {
					_xyz [i] = int.Parse (xyzMatch.Groups [i + 1].Value);
				}
			} else {
				throw new ArgumentException ("X.Y.Z part is illegal");
			}

			string suffixStr = s.Substring (xyzMatch.Index + xyzMatch.Length);
			// Suffix tokens are runs of letters and digits, and any other character separates
			// them. For example, "1.2.3-rc.1" gives ["rc", "1"] and prints back as "1.2.3-rc-1".
			Regex suffixRegex = new Regex ("[0-9A-Za-z]+");
			MatchCollection suffixMatches = suffixRegex.Matches (suffixStr);
			_suffix = new string[suffixMatches.Count];
			for (int i = 0; i < _suffix.Length; i++) {
				_suffix [i] = suffixMatches [i].Value;
			}
		}

		public Ver(int x, int y, int z)
		{
			_xyz = new int[]{ x, y, z };
			_suffix = new string[0];
		}

		private int CompareToOnlyByXYZ(Ver v)
		{
			if (X != v.X) {
				return X.CompareTo (v.X);
			} else if (Y != v.Y) {
				return Y.CompareTo (v.Y);
			} else {
				return Z.CompareTo (v.Z);
			}
		}

		/// <summary>
		/// When two tokens at the same index are both integers, they compare numerically, so "2"
		/// sorts before "10"; otherwise they compare as strings. If all shared tokens are equal,
		/// the version with more tokens sorts later, so "1.0.0-rc" comes before "1.0.0-rc-1". The
		/// operators do not use this method.
		/// </summary>
		public int CompareToWithSuffix(object obj)
		{
			Ver v = (Ver)obj;
			int xyzCmpRes = CompareToOnlyByXYZ (v);
			if (xyzCmpRes != 0) {
				return xyzCmpRes;
			}

			for (int i = 0, suffixCmpCount = Math.Min (SuffixCount, v.SuffixCount); i < suffixCmpCount; i++) {
				int x, y;
				bool xIsInt = int.TryParse(Suffix(i), out x), yIsInt = int.TryParse(v.Suffix(i), out y);
				if (xIsInt && yIsInt) {
					if (x != y) {
						return x.CompareTo (y);
					}
				} else {
					if (Suffix (i) != v.Suffix (i)) {
						return Suffix (i).CompareTo (v.Suffix (i));
					}
				}
			}

			return SuffixCount.CompareTo (v.SuffixCount);
		}

		/// <summary>
		/// Suffixes are ignored here, which keeps ==, Equals and GetHashCode consistent, since the
		/// hash is also built from X.Y.Z alone.
		/// </summary>
		public int CompareTo(object obj)
		{
			return CompareToOnlyByXYZ ((Ver)obj);
		}

		public override bool Equals(object obj)
		{
			return this.CompareTo(obj) == 0;
		}

		public override int GetHashCode()
		{
			return new Ver (X, Y, Z).ToString ().GetHashCode ();
		}

		public static bool operator ==(Ver a, Ver b)
		{
			return a.CompareTo (b) == 0;
		}

		public static bool operator !=(Ver a, Ver b)
		{
			return !(a == b);
		}

		public static bool operator <(Ver a, Ver b)
		{
			return a.CompareTo (b) < 0;
		}

		/// <summary>
		/// The &gt; and &gt;= operators are defined as negations of &lt;= and &lt;.
		/// </summary>
		public static bool operator >(Ver a, Ver b)
		{
			return !(a <= b);
		}

		public static bool operator <=(Ver a, Ver b)
		{
			return a.CompareTo (b) <= 0;
		}

		public static bool operator >=(Ver a, Ver b)
		{
			return !(a < b);
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder ();
			builder.AppendFormat ("{0}.{1}.{2}", _xyz [0], _xyz [1], _xyz [2]);
			for (int i = 0; i < _suffix.Length; ++i) {
				builder.Append ("-");
				builder.Append (_suffix [i]);
			}
			return builder.ToString ();
		}

		public string ToString(string format)
		{
			return this.ToString ();
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return this.ToString ();
		}
			
	}

	internal static class Regexps
	{
		/// <summary>
		/// Each optional part is an alternation with an empty branch. As a result,
		/// X_WITH_YZ_OPTIONAL matches "1", "1.2" and "1.2.3".
		/// </summary>
		public const string Z_OPTIONAL = "(?:(?:\\.(?<Z>\\d+))|)";

		public const string Y_WITH_Z_OPTIONAL = "(?:\\.(?<Y>\\d+)(?:" + Z_OPTIONAL + "|))";

		public const string X_WITH_YZ_OPTIONAL = "(?<V>(?<X>\\d+)(?:" + Y_WITH_Z_OPTIONAL + "|)" + ")";

		public const string RANGE = "(?<V1>" + X_WITH_YZ_OPTIONAL + ")" + 
			"(?:(?:" + RANGE_INDICATOR + "(?<V2>" + X_WITH_YZ_OPTIONAL + "))" + "|)";

		/// <summary>
		/// The separator needs at least one dash-class character, which may be surrounded by
		/// whitespace or more dashes. So "1~2", "1 - 2" and "1 — 2" all separate two versions.
		/// </summary>
		private const string RANGE_INDICATOR = "(?:[\\s" + DASHES + "]*[" + DASHES + "]+[\\s" + DASHES + "]*)";

		private const string DASHES = "\\-\\~—～";
	}
}
