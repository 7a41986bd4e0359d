/*
 * Holds shared parsing and formatting helpers: a period-decimal number format built once in the
 * static constructor, yyyy-MM-dd date conversion, and decimal parsing with that format.
 */
using System;
using System.Globalization;

namespace Torrerix.Core
{
	public class Globals
	{
		public static NumberFormatInfo USFormat;

		static Globals()
		{
			USFormat = new NumberFormatInfo();
			USFormat.CurrencyDecimalSeparator = ".";
			USFormat.NumberDecimalSeparator = ".";
			USFormat.PercentDecimalSeparator = ".";
			USFormat.CurrencyGroupSeparator = "\x0024";
		}
	
		public static string FormatDateParam(DateTime aDate)
		{
			return aDate.ToString("yyyy-MM-dd");
		}

		public static DateTime ParseDateParam(string aDate)
		{
			// Parsing is culture-independent; input not exactly in this pattern throws
			// FormatException.
			return DateTime.ParseExact(aDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
		}


        public static decimal ParseUSD(string aValue)
        {
            // Swaps one character for a period, then parses with USFormat.
            return Decimal.Parse(aValue.Replace("\x20AC", "."), USFormat);
        }

	}
}
