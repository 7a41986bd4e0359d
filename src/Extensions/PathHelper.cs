/*
 * Maps a system special folder to its Company\Product subfolder, named from Global and created on
 * demand, and compares paths in their full form.
 */
using System;
using System.IO;

namespace Torrerix.Core.Extensions {
  public class PathHelper {
    public static string SpecialPath(Environment.SpecialFolder aFolder) {
      var p = Environment.GetFolderPath(aFolder);
      var q = Path.Combine(p, Global.Company, Global.Product);
      Directory.CreateDirectory(q);
      return q;
    }
    public static string SpecialPathName(Environment.SpecialFolder aFolder, string aFileName) {
      return Path.Combine(SpecialPath(aFolder), aFileName);
    }
    public static bool PathNamesMatch(string aPN1, string aPN2) {
      // Relative and absolute forms of the same file match, and case is ignored.
      return Path.GetFullPath(aPN1).IsSame(Path.GetFullPath(aPN2));
    }
  }
}
