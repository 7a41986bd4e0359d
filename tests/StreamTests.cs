/*
 * Tests the Streams classes beside their counterparts in Torrerix.Core by writing known bytes and
 * reading them back, checking when data moves from memory to a file, which files survive Dispose
 * and what debug mode leaves on disk.
 */
using System.IO;
using System.Linq;
using System.Text;
using Torrerix.Core.Debug;
using Xunit;

// Debug mode, Log and the culture are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrerix.Core.Tests {
  public class StreamTests {
    /// <summary>
    /// Bytes(n) yields 1..n, so each position holds a distinct value and a shifted read would show.
    /// </summary>
    static byte[] Bytes(int aCount) {
      return Enumerable.Range(1, aCount).Select(x => (byte)x).ToArray();
    }

    static byte[] ReadAll(Stream aStream) {
      var xCopy = new MemoryStream();
      aStream.Position = 0;
      aStream.CopyTo(xCopy);
      return xCopy.ToArray();
    }

    [Fact]
    public void HsmStreamMovesToAFileAndDeletesItOnDispose() {
      string xPath;
      using (var xStream = new Streams.HsmStream(100, true)) {
        // 80 bytes stay under the limit of 100, so nothing is in a file yet; SetLength(200)
        // crosses it, keeping Position at 10 and the first 80 bytes.
        xStream.Write(Bytes(80), 0, 80);
        Assert.False(xStream.IsFlushed);
        xStream.Position = 10;
        xStream.SetLength(200);
        Assert.True(xStream.IsFlushed);
        Assert.Equal(10, xStream.Position);
        var xBack = ReadAll(xStream);
        Assert.Equal(200, xBack.Length);
        Assert.Equal(Bytes(80), xBack.Take(80));
        xPath = xStream.Pathname;
        Assert.True(File.Exists(xPath));
      }
      Assert.False(File.Exists(xPath));

      using (var xOld = new HsmStream(100, true)) {
        xOld.Write(Bytes(80), 0, 80);
        // Here writing crosses the limit: 80 + 40 = 120 passes 100.
        xOld.Write(Bytes(40), 0, 40);
        Assert.True(xOld.IsFlushed);
        Assert.Equal(Bytes(80).Concat(Bytes(40)), ReadAll(xOld));
        xPath = xOld.Pathname;
      }
      Assert.False(File.Exists(xPath));
    }

    /// <summary>
    /// Each subclass only reaches the protected static mDebugMode so finally can switch debug mode
    /// off for later tests.
    /// </summary>
    class NewOff : Streams.HsmStream { public static void Off() { mDebugMode = false; } }
    class OldOff : HsmStream { public static void Off() { mDebugMode = false; } }

    [Fact]
    public void HsmStreamDebugModeWritesNumberedFiles() {
      // In debug mode a stream is in a file from the start, named HSM-01.txt in c:\temp, kept
      // after Dispose and logged as "HsmConvert: " with the path.
      Directory.CreateDirectory(@"c:\temp");
      var xLog = Path.GetTempFileName();
      try {
        Log.Start(xLog);
        Streams.HsmStream.EnableDebugMode();
        using (var xStream = new Streams.HsmStream()) {
          Assert.True(xStream.IsFlushed);
          xStream.Write(Bytes(3), 0, 3);
        }
        var xFile = Path.Combine(@"c:\temp", "HSM-01.txt");
        Assert.Equal(Bytes(3), File.ReadAllBytes(xFile));
        Assert.Contains("HsmConvert: " + xFile, File.ReadAllText(xLog));

        // After SetDebugMode the earlier file is gone, and the next stream reuses the number 01.
        HsmStream.SetDebugMode();
        Assert.False(File.Exists(xFile));
        using (var xOld = new HsmStream()) xOld.Write(Bytes(2), 0, 2);
        Assert.Equal(Bytes(2), File.ReadAllBytes(xFile));
      }
      finally {
        NewOff.Off();
        OldOff.Off();
        Log.Enabled = false;
        File.Delete(xLog);
      }
    }

    [Fact]
    public void TempFileStreamDeletesOnlyTransientFiles() {
      string xTransient, xKept;
      // true deletes the file on Dispose and false keeps it, so the test deletes that one itself.
      using (var xStream = new Streams.TempFileStream(true)) {
        xStream.Write(Bytes(5), 0, 5);
        Assert.Equal(Bytes(5), ReadAll(xStream));
        xTransient = xStream.Pathname;
      }
      using (var xOld = new TempFileStream(false)) xKept = xOld.Pathname;
      Assert.False(File.Exists(xTransient));
      Assert.True(File.Exists(xKept));
      File.Delete(xKept);
    }

    [Fact]
    public void ReadFileReadsAndCanDeleteTheFile() {
      var xPath = Path.GetTempFileName();
      File.WriteAllBytes(xPath, Bytes(4));
      using (var xOld = new ReadFileStream(xPath)) Assert.Equal(Bytes(4), ReadAll(xOld));
      // ReadFile refuses writes and, with true, deletes its file on Dispose.
      using (var xStream = new Streams.ReadFile(xPath, true)) {
        Assert.Equal(Bytes(4), ReadAll(xStream));
        Assert.Throws<System.NotSupportedException>(() => xStream.Write(Bytes(1), 0, 1));
      }
      Assert.False(File.Exists(xPath));
    }

    [Fact]
    public void WritersWriteUtf8WithoutBom() {
      var xStream = new MemoryStream();
      using (var xWriter = new Streams.Writer(xStream, true)) {
        // + appends text and * appends text and a line break; the first byte 0xC3 starts "é", so
        // no byte order mark is written.
        _ = xWriter + "é" + "1";
        _ = xWriter * "2";
      }
      Assert.Equal("é12\n", Encoding.UTF8.GetString(xStream.ToArray()).Replace("\r", ""));
      Assert.Equal(0xC3, xStream.ToArray()[0]);

      var xOld = new MemoryStream();
      using (var xWriter = new StreamWriter2(xOld)) xWriter.Write("é");
      Assert.Equal(new byte[] { 0xC3, 0xA9 }, xOld.ToArray());
    }
  }
}
