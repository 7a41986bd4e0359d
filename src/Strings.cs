/*
 * Static string helpers for truncating, padding to fixed widths, reading a whole file, and
 * formatting amounts and dates with the current culture.
 */
using System;

namespace Torrerix.Core
{
	public class Strings
	{
		public Strings()
		{
		}
		
		public static string Truncate(string aString, int aLength)
		{
			// Null or short input comes back unchanged; "abcdef" with 3 gives "abc".
			return (aString != null && aString.Length > aLength ? aString.Remove(aLength, aString.Length - aLength) : aString);
		}
	
		public static string LoadFromFile(string aPathname)
		{
			return System.IO.File.ReadAllText(aPathname);
		}
		

		public static string EurosToString(decimal aAmount)
		{
			return aAmount.ToString("###,##0.00") + " EUR";
		}
		
		public static string DateToIntlString(DateTime aDate)
		{
			return aDate.ToString("MMM d, yyyy");
		}
		
		/// <summary>
		/// Pads with trailing spaces or cuts to the first aLength characters; "ab" with 4 gives "ab
		/// ".
		/// </summary>
		public static string FixedLength(string aValue, int aLength)
		{
			if (aValue.Length < aLength)
			{
				return aValue.PadRight(aLength);
			}
			else if (aValue.Length > aLength)
			{
				return aValue.Substring(0, aLength);
			}

			return aValue;
		}
		
		/// <summary>
		/// Pads on the left, but overlong input is still cut from the end, keeping its first
		/// characters.
		/// </summary>
		public static string FixedLengthRight(string aValue, int aLength)
		{
			if (aValue.Length < aLength)
			{
				return aValue.PadLeft(aLength);
			}
			else if (aValue.Length > aLength)
			{
				return aValue.Substring(0, aLength);
			}

			return aValue;
		}
	}
}
