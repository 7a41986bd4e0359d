/*
 * Appends indented lines to one log file: Start sets the path and turns writing on, and each
 * Enter/Exit pair raises and then lowers the indent by two spaces.
 */
using System;
using System.IO;

namespace Torrerix.Core.Debug {
  public static class Log {
    private static int mIndent;

    public static string PathName;
    public static bool Enabled;

    public static void Start(string aPathName, bool aClear=true) {
      PathName = aPathName;
      Enabled = true;
      if (aClear) Clear();
    }
    public static void Clear() {
      if (!string.IsNullOrWhiteSpace(Log.PathName)) {
        // Deleting the file first means Clear leaves only the header line. When no path is set, it
        // writes nothing.
        File.Delete(Log.PathName);
        File.AppendAllText(Log.PathName, "Log started " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString()+"\r\n");
      }
    }
    public static void Enter(string aName) {
      Log.WriteLine("> "+aName);
      mIndent += 2;
    }
    public static void Exit(string aName) {
      mIndent -= 2;
      Log.WriteLine("< " + aName);
    }
    public static void WriteLine(string aText) {
      if (Enabled) {
        var s = new string(' ', mIndent);
        File.AppendAllText(Log.PathName, s + aText + "\r\n");
      }
    }
  }
}
