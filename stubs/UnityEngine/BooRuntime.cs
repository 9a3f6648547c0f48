// Stand-in for the UnityScript/Boo runtime helpers that the converted scripts call: string concatenation with
// UnityScript's formatting (invariant culture, Mono's float/double precision), Boo equality, parseInt/parseFloat.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		internal static string Format(object o)
		{
			switch (o)
			{
				case null: return "";
				case string s: return s;
				case float f: return f.ToString("G7", CultureInfo.InvariantCulture);
				case double d: return d.ToString("G15", CultureInfo.InvariantCulture);
				case IFormattable fm: return fm.ToString(null, CultureInfo.InvariantCulture);
				default: return o.ToString();
			}
		}

		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + Format(rhs); }

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null) return rhs is UnityEngine.Object ro && !ro;
			if (rhs == null) return lhs is UnityEngine.Object lo && !lo;
			if (lhs is IConvertible && rhs is IConvertible && !(lhs is string) && !(rhs is string) && lhs.GetType().IsPrimitive && rhs.GetType().IsPrimitive)
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			return lhs.Equals(rhs);
		}
	}
}

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// Leading integer (after blanks, optional sign); 0 when there is none.
		public static int parseInt(string value)
		{
			int end = Scan(value, false, out int start);
			return end > start && int.TryParse(value.Substring(start, end - start), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int r) ? r : 0;
		}

		// Leading decimal number (sign, digits, point, exponent); NaN when there is none.
		public static float parseFloat(string value)
		{
			int end = Scan(value, true, out int start);
			return end > start && float.TryParse(value.Substring(start, end - start), NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : float.NaN;
		}

		static int Scan(string s, bool fraction, out int start)
		{
			s = s ?? "";
			int i = 0;
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
			start = i;
			if (i < s.Length && (s[i] == '-' || s[i] == '+')) i++;
			int digits = 0;
			while (i < s.Length && char.IsDigit(s[i])) { i++; digits++; }
			if (fraction && i < s.Length && s[i] == '.') { i++; while (i < s.Length && char.IsDigit(s[i])) { i++; digits++; } }
			if (digits == 0) return start;
			if (fraction && i < s.Length && (s[i] == 'e' || s[i] == 'E'))
			{
				int j = i + 1;
				if (j < s.Length && (s[j] == '-' || s[j] == '+')) j++;
				if (j < s.Length && char.IsDigit(s[j])) { while (j < s.Length && char.IsDigit(s[j])) j++; i = j; }
			}
			return i;
		}
	}

	public static class Extensions
	{
		public static int get_length(Array a) { return a.Length; }
	}
}
