/*
 * Small file utilities: wait until a file can be opened exclusively, format byte counts in binary
 * units, and open Explorer with a file selected.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Torrerix.Core.Extensions {
  public static class FileHelper {
    private static int mFileUnlockWaitTime = 50;

    /// <summary>
    /// Tries an exclusive open every 50 ms until the budget is spent, so 120 ms allows three
    /// attempts. A budget of zero or less makes no attempt, and only IOException is retried.
    /// </summary>
    public static bool WaitForUnlock(string aPathName, int aMillisecondsToWait, bool aThrowException = true) {
      while (aMillisecondsToWait > 0) {
        try {
          using (FileStream f = new FileStream(aPathName, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) {
            return true;
          }
        } catch (IOException) {
          System.Threading.Thread.Sleep(mFileUnlockWaitTime);
          aMillisecondsToWait -= mFileUnlockWaitTime;
        }
      }
      if (aThrowException) throw new Exception("File did not unlock.\r\n" + aPathName);
      else return false;
    }

    private static long mFileSizeKB = 1024;
    private static long mFileSizeMB = mFileSizeKB * 1024;
    private static long mFileSizeGB = mFileSizeMB * 1024;
    /// <summary>
    /// Units step by 1024, so 1536 gives 1.50 KB with two decimals. Sizes below 1024 are shown as
    /// whole bytes.
    /// </summary>
    public static string ToFileSizeString(long aSize) {
      if (aSize < mFileSizeKB) {
        return (aSize).ToString("n0") + " bytes";
      } else if (aSize < mFileSizeMB) {
        double q = (double)aSize / mFileSizeKB;
        return (q).ToString("n2") + " KB";
      } else if (aSize < mFileSizeGB) {
        double q = (double)aSize / mFileSizeMB;
        return (q).ToString("n2") + " MB";
      } else {
        double q = (double)aSize / mFileSizeGB;
        return (q).ToString("n2") + " GB";
      }
    }
    public static void OpenExplorer(string aSelection) {
      // The /select switch opens the containing folder with the given item highlighted.
      string q = "/select, \"" + aSelection + "\"";
      Process.Start("explorer.exe", q);
    }
  }
}
