/*
 * Checks a VAT identification number's country prefix and length for a list of country codes,
 * optionally throwing through the shared exception instance on failure. The instance constructor
 * fills the static code list, so an object must be created before Validate can run, and every new
 * instance rebuilds that shared array. Validate first normalises both inputs with CleanUp,
 * confirms the country code is listed, then applies a per-country prefix and length test in a
 * switch. Only the format is tested; digits and checksums are not inspected.
 */
using System;

namespace Torrerix.Core
{
	public class VATID
	{
		/// <summary>
		/// Shared by all instances; null until the first constructor call.
		/// </summary>
		protected static string[] _CountryCodes;
		
		public VATID()
		{
			// Twenty-five entries, each with a matching case in the switch in Validate.
			_CountryCodes = new string[25];

			_CountryCodes[0] = "AT";
			_CountryCodes[1] = "BE";
			_CountryCodes[2] = "CY";
			_CountryCodes[3] = "CZ";
			_CountryCodes[4] = "DE";
			_CountryCodes[5] = "DK";
			_CountryCodes[6] = "EE";
            _CountryCodes[7] = "GR";
			_CountryCodes[8] = "ES";
			_CountryCodes[9] = "FI";
			_CountryCodes[10] = "FR";
			_CountryCodes[11] = "UK";
			_CountryCodes[12] = "HU";
			_CountryCodes[13] = "IE";
			_CountryCodes[14] = "IT";
			_CountryCodes[15] = "LT";
			_CountryCodes[16] = "LU";
			_CountryCodes[17] = "LV";
			_CountryCodes[18] = "MT";
			_CountryCodes[19] = "NL";
			_CountryCodes[20] = "PL";
			_CountryCodes[21] = "PT";
			_CountryCodes[22] = "SE";
			_CountryCodes[23] = "SI";
			_CountryCodes[24] = "SK";
		}
		
		/// <summary>
		/// Uppercases, trims and strips spaces, hyphens and dots, so "de 123.456-789" becomes
		/// "DE123456789". Null input throws NullReferenceException.
		/// </summary>
		public static string CleanUp(string aString)
		{
			aString = aString.ToUpper().Trim();
			aString = aString.Replace(" ", "");
			aString = aString.Replace("-", "");
			aString = aString.Replace(".", "");

            return aString;
		}
		
		public bool Validate(string aVATID, string aCountryCode, bool aExceptionMode)
		{
			// Validate the code.
			bool b = false;
			// Set when the cleaned country code matches a list entry.
			bool bCC = false;
			// Overwritten by every failing branch, so it always names the failing test.
			string s = "Unknown reason.";
			
			// Both inputs are cleaned, so lowercase or punctuated input such as "atu-1234 5678"
			// still reaches the checks as "ATU12345678".
			aVATID = CleanUp(aVATID);
			aCountryCode = CleanUp(aCountryCode);
			
			// Exact, case-sensitive match, which works because CleanUp already uppercased the
			// code.
			foreach (string CC in _CountryCodes)
			{
				if (aCountryCode.Equals(CC))
				{
					bCC = true;
					break;
				}
			}
			
			if (!bCC)
			{
				s = "Countrycode '" + aCountryCode + "' is invalid.";
			}
			else
			{
				// Each case tests the ID's own prefix, which for most codes equals the country
				// code; GR expects EL and UK expects GB.
				switch (aCountryCode)
				{
					case "AT":
						// AT needs ATU plus eight characters, 11 in total, as in ATU12345678.
						if (!aVATID.StartsWith("ATU") || aVATID.Length != 11)
						{
							s = "ID does not start with 'ATU' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "BE":
						// BE accepts 11 or 12 characters including the prefix.
						if (!aVATID.StartsWith("BE") || !(aVATID.Length == 11 || aVATID.Length == 12))
						{
							s = "ID does not start with 'BE' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "CY":
						// Index 10 is the last of 11 characters and must be a letter A to Z; the
						// uppercasing in CleanUp lets lowercase letters pass.
						if (!aVATID.StartsWith("CY") || aVATID.Length != 11 || aVATID[10] < 'A' || aVATID[10] > 'Z')
						{
							s = "ID does not start with 'CY' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "CZ":
						// CZ allows 10 to 12 characters.
						if (!aVATID.StartsWith("CZ") || aVATID.Length < 10 || aVATID.Length > 12)
						{
							s = "ID does not start with 'CZ' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "DE":
						// DE needs the prefix plus nine characters, 11 in total.
						if (!aVATID.StartsWith("DE") || aVATID.Length != 11)
						{
							s = "ID does not start with 'DE' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "DK":
						if (!aVATID.StartsWith("DK") || aVATID.Length != 10)
						{
							s = "ID does not start with 'DK' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "EE":
						if (!aVATID.StartsWith("EE") || aVATID.Length != 11)
						{
							s = "ID does not start with 'EE' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "GR":
						if (!aVATID.StartsWith("EL") || aVATID.Length != 11)
						{
							s = "ID does not start with 'EL' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "ES":
						if (!aVATID.StartsWith("ES") || aVATID.Length != 11)
						{
							s = "ID does not start with 'ES' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "FI":
						if (!aVATID.StartsWith("FI") || aVATID.Length != 10)
						{
							s = "ID does not start with 'FI' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "FR":
						if (!aVATID.StartsWith("FR") || aVATID.Length != 13)
						{
							s = "ID does not start with 'FR' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "UK":
						// UK IDs must start with GB and be 8 to 15 characters long.
						if (!aVATID.StartsWith("GB") || aVATID.Length > 15 || aVATID.Length < 8)
						{
							s = "ID does not start with 'GB' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "HU":
						if (!aVATID.StartsWith("HU") || aVATID.Length != 10)
						{
							s = "ID does not start with 'HU' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "IE":
						if (!aVATID.StartsWith("IE") || !(aVATID.Length == 10 || aVATID.Length == 11))
						{
							s = "ID does not start with 'IE' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "IT":
						if (!aVATID.StartsWith("IT") || aVATID.Length != 13)
						{
							s = "ID does not start with 'IT' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "LT":
						// LT accepts 11 or 14 characters.
						if (!aVATID.StartsWith("LT") || !(aVATID.Length == 11 || aVATID.Length == 14))
						{
							s = "ID does not start with 'LT' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "LU":
						if (!aVATID.StartsWith("LU") || aVATID.Length != 10)
						{
							s = "ID does not start with 'LU' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "LV":
						if (!aVATID.StartsWith("LV") || aVATID.Length != 13)
						{
							s = "ID does not start with 'LV' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "MT":
						if (!aVATID.StartsWith("MT") || aVATID.Length != 10)
						{
							s = "ID does not start with 'MT' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "NL":
						// NL needs exactly 14 characters, as does SE.
						if (!aVATID.StartsWith("NL") || aVATID.Length != 14)
						{
							s = "ID does not start with 'NL' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "PL":
						if (!aVATID.StartsWith("PL") || aVATID.Length != 12)
						{
							s = "ID does not start with 'PL' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "PT":
						if (!aVATID.StartsWith("PT") || aVATID.Length != 11)
						{
							s = "ID does not start with 'PT' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "SE":
						if (!aVATID.StartsWith("SE") || aVATID.Length != 14)
						{
							s = "ID does not start with 'SE' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "SI":
						if (!aVATID.StartsWith("SI") || aVATID.Length != 10)
						{
							s = "ID does not start with 'SI' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
					case "SK":
						// SK accepts 11 or 12 characters.
						if (!aVATID.StartsWith("SK") || (aVATID.Length != 11 && aVATID.Length != 12))
						{
							s = "ID does not start with 'SK' or has invalid format.";
						}
						else
						{
							b = true;
						}
						break;
				}
			}

			// b is only set inside the bCC branch, so r equals b.
			bool r = b && bCC;
			// In exception mode a failure throws a copy of the shared default exception carrying
			// the cleaned ID and the reason; otherwise false is returned.
			exception.Default.IfTrue(!r && aExceptionMode, aVATID + " is invalid: " + s);
			return r;
		}
	}
}
