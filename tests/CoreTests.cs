/*
 * Checks the core helpers one behavior per test, each with its own input, temp files or
 * environment variables, asserting on results or exception messages. The constructor sets the
 * culture first so formatted numbers compare against constant strings, and tests that touch static
 * state such as Log rely on the assembly running tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Torrerix.Core.Debug;
using Torrerix.Core.Extensions;
using Torrerix.Core.XML;
using Xunit;

namespace Torrerix.Core.Tests {
  public class CoreTests {
    public CoreTests() {
      // xUnit builds a new instance per test, so this runs before each one and keeps "1.50 KB"
      // using '.' on any machine.
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void VatIdValidatesByAnswerOrException() {
      var xVat = new VATID();
      Assert.True(xVat.Validate("atu 1234-5678", "at", false));
      Assert.False(xVat.Validate("DE123", "DE", false));
      // x[..2] takes the country from the ID, e.g. "IE" for "IE1234567WA".
      Assert.All(new[] { "BE0123456789", "IE1234567WA", "LU12345678", "LV12345678901", "MT12345678" }, x => Assert.True(xVat.Validate(x, x[..2], false)));
      // With true as last argument a bad ID throws instead of returning false, and "xx" comes back
      // as 'XX' in the message.
      var xError = Assert.Throws<exception>(() => xVat.Validate("DE123", "DE", true));
      Assert.Equal("DE123 is invalid: ID does not start with 'DE' or has invalid format.", xError.Message);
      Assert.False(xVat.Validate("XX123", "XX", false));
      xError = Assert.Throws<exception>(() => xVat.Validate("XX123", "xx", true));
      Assert.Equal("XX123 is invalid: Countrycode 'XX' is invalid.", xError.Message);
    }

    [Fact]
    public void ExceptionGuardsThrowACopyWithTheMessage() {
      // A passing check does nothing; a failing one throws a new exception, not the guard itself,
      // with the given message or, as IfFalse shows, the default.
      var xGuard = new exception("default");
      xGuard.IfNull(new object(), "never");
      xGuard.IfEmpty("text");
      var xError = Assert.Throws<exception>(() => xGuard.IfNull(null, "was null"));
      Assert.Equal("was null", xError.Message);
      Assert.NotSame(xGuard, xError);
      Assert.Equal("default", Assert.Throws<exception>(() => xGuard.IfFalse(false)).Message);
    }

    [Fact]
    public void BoolArrayResetsAndTestsAllFlags() {
      var xFlags = new BoolArray(3);
      Assert.True(xFlags.AreAll(false));
      xFlags.Reset(true);
      Assert.True(xFlags.AreAll(true));
      Assert.False(xFlags.AreAll(false));
    }

    [Fact]
    public void LogIndentsSections() {
      var xPath = Path.GetTempFileName();
      // Start writes a "Log started " header; Enter and Exit write "> " and "< " lines, and lines
      // in between are indented two spaces.
      Log.Start(xPath);
      Log.Enter("Load");
      Log.WriteLine("step");
      Log.Exit("Load");
      Log.Enabled = false;
      var xLines = File.ReadAllLines(xPath);
      Assert.StartsWith("Log started ", xLines[0]);
      Assert.Equal(new[] { "> Load", "  step", "< Load" }, xLines[1..]);
      File.Delete(xPath);
    }

    [Fact]
    public void DebugKnowsNoOtherMachine() {
      Assert.Equal(Debug.Debug.MachineEnum.Other, Debug.Debug.Machine);
    }

    [Fact]
    public void FileHelperWaitsSizesAndShows() {
      var xPath = Path.GetTempFileName();
      Assert.True(FileHelper.WaitForUnlock(xPath, 100));
      // FileShare.None keeps the file locked, so after 100 ms WaitForUnlock returns false when its
      // third argument is false and throws otherwise.
      using (new FileStream(xPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) {
        Assert.False(FileHelper.WaitForUnlock(xPath, 100, false));
        var xError = Assert.Throws<Exception>(() => FileHelper.WaitForUnlock(xPath, 100));
        Assert.StartsWith("File did not unlock.", xError.Message);
      }
      // Below 1024 the size stays in bytes; 1536 / 1024 gives "1.50 KB", and 3L << 20 and 2L << 30
      // give whole MB and GB with two decimals.
      Assert.Equal("512 bytes", FileHelper.ToFileSizeString(512));
      Assert.Equal("1.50 KB", FileHelper.ToFileSizeString(1536));
      Assert.Equal("3.00 MB", FileHelper.ToFileSizeString(3L << 20));
      Assert.Equal("2.00 GB", FileHelper.ToFileSizeString(2L << 30));

      // The stubs folder, four levels above the build output, goes first in PATH with the Unix ':'
      // separator so OpenExplorer finds the stub; EXPLORER_LOG names the file that should receive
      // its arguments.
      var xStubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
      Environment.SetEnvironmentVariable("PATH", xStubs + ":" + Environment.GetEnvironmentVariable("PATH"));
      Environment.SetEnvironmentVariable("EXPLORER_LOG", xPath);
      File.WriteAllText(xPath, "");
      FileHelper.OpenExplorer("/tmp/a b.txt");
      // Polls up to 100 × 50 ms, about five seconds, since the file may fill after OpenExplorer
      // returns; the expected text keeps the spaced path whole after "/select,".
      for (var i = 0; i < 100 && File.ReadAllText(xPath) == ""; i++) Thread.Sleep(50);
      Assert.Equal("/select, /tmp/a b.txt\n", File.ReadAllText(xPath));
      File.Delete(xPath);
    }

    [Fact]
    public void PathHelperUsesTheGivenSpecialFolder() {
      // On Unix, .NET reads ApplicationData from XDG_CONFIG_HOME, so SpecialPath lands under the
      // temp root, adding Company and Product and creating that directory.
      var xRoot = Directory.CreateTempSubdirectory().FullName;
      Directory.CreateDirectory(Path.Combine(xRoot, "config"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(xRoot, "config"));
      var xExpected = Path.Combine(xRoot, "config", Global.Company, Global.Product);
      Assert.Equal(xExpected, PathHelper.SpecialPath(Environment.SpecialFolder.ApplicationData));
      Assert.True(Directory.Exists(xExpected));
      Assert.Equal(Path.Combine(xExpected, "a.xml"), PathHelper.SpecialPathName(Environment.SpecialFolder.ApplicationData, "a.xml"));
      Assert.Equal(Path.Combine(xExpected, "Shelf.xml"), Doc.Load<Doc, Shelf>(Environment.SpecialFolder.ApplicationData).PathName);
      Assert.True(PathHelper.PathNamesMatch("x/../Y.TXT", "y.txt"));
      Assert.False(PathHelper.PathNamesMatch("x.txt", "y.txt"));
    }

    [Fact]
    public void TypeHelperFindsTypes() {
      Assert.Equal(typeof(Stringer), TypeHelper.GetType("torrerix.core.stringer"));
      var xNameSpaces = new List<string> { "Torrerix.Core", "Torrerix.Core.XML" };
      Assert.Equal(typeof(Doc), TypeHelper.GetType(xNameSpaces, "doc"));
      // With these flags lower-case "doc" gives null, and true as third argument turns a miss into
      // an Exception.
      Assert.Null(TypeHelper.GetType(xNameSpaces, "doc", false, false));
      var xError = Assert.Throws<Exception>(() => TypeHelper.GetType(xNameSpaces, "Nothing", true));
      Assert.Equal("Nothing not found.", xError.Message);
      Assert.Equal(typeof(int), typeof(int?).RemoveNullable());
      Assert.Equal(typeof(string), typeof(string).RemoveNullable());
      Assert.Contains(typeof(Settings.Settings), typeof(Doc).GetSubClassesOf());
    }

    [Fact]
    public void ResourcesTellWhetherAnEntryExists() {
      var xTests = typeof(CoreTests).Assembly;
      Assert.True(Resources.ResourceExists(xTests, "Images/Logo.png"));
      Assert.False(Resources.ResourceExists(xTests, "images/other.png"));
      Assert.False(Resources.ResourceExists("images/logo.png"));
    }

    [Fact]
    public void LicenseRefusesAMadeUpKey() {
      // A made-up 30-byte key is refused with "Invalid license key.".
      var xKey = Convert.ToBase64String(new byte[30]);
      var xError = Assert.Throws<Exception>(() => Klooch.Klooch.SetLicense("Name", 1, xKey, "Product", 1));
      Assert.Equal("Invalid license key.", xError.Message);
    }
  }
}
