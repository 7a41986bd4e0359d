/*
 * String helpers that split text into trimmed, nonblank lines and test case-insensitive equality
 * using the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Torrerix.Core.Extensions
{
  public static class StringExt
  {
    public static List<string> SplitLinesTrimmed(this string aThis) {
      // Empty entries are dropped before trimming, so a line of only spaces still comes back as an
      // empty string.
      return aThis.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(q=>q.Trim()).ToList();
    }
    public static bool IsSame(this string a1, string a2) {
      return string.Equals(a1, a2, StringComparison.CurrentCultureIgnoreCase);
    }
  }
}
