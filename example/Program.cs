/*
 * Runs a few of the library's helpers on input that it makes and prints what came back.
 */
using System;
using System.IO;
using Torrerix.Core;

namespace Example {
  public class ExampleSettings : Torrerix.Core.Settings.Settings {
    public int Runs { get; set; }
  }

  public static class Program {
    public static void Main() {
      // Runs is saved on every start, so each run prints one more than the last; the second
      // LoadUser reads the stored value back.
      var xSettings = Torrerix.Core.Settings.Settings.LoadUser<ExampleSettings>();
      Console.WriteLine("Settings " + xSettings.PathName + ": Runs = " + xSettings.Runs);
      xSettings.Runs++;
      xSettings.Save();
      Console.WriteLine("Saved and loaded again: Runs = " + Torrerix.Core.Settings.Settings.LoadUser<ExampleSettings>().Runs);

      // The 32-byte text passes the limit of 16, so IsFlushed should print true; leaveOpen keeps
      // xStream usable once the writer flushes into it, and reading starts again from 0.
      using (var xStream = new Torrerix.Core.Streams.HsmStream(16, true)) {
        using (var xWriter = new StreamWriter(xStream, leaveOpen: true)) xWriter.Write("More than sixteen bytes of text.");
        Console.WriteLine("HsmStream: " + xStream.Length + " bytes, in a file: " + xStream.IsFlushed);
        xStream.Position = 0;
        Console.WriteLine("Read back: " + new StreamReader(xStream).ReadToEnd());
      }

      var xVat = new VATID();
      // Passing false returns the result instead of throwing.
      foreach (var xId in new[] { "ATU12345678", "ATU123" })
        Console.WriteLine("VAT ID " + xId + " valid: " + xVat.Validate(xId, "AT", false));
    }
  }
}
