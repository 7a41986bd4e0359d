/*
 * Tests the text helpers by calling each on small constant input and comparing the string it
 * returns, under the invariant culture that the constructor sets. A small Parser subclass shows
 * how InternalExecute reads tokens and writes to the writer given to Execute, and that a parser
 * runs only once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Torrerix.Core.Extensions;
using Xunit;

namespace Torrerix.Core.Tests {
  public class TextTests {
    public TextTests() {
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void StringerBuildsTextWithOperators() {
      var xStringer = new Stringer("a");
      xStringer += "b";
      xStringer *= "c";
      // *= appends "c" with a line break and ++ adds another, so the string ends in two.
      xStringer++;
      string xText = xStringer;
      Assert.Equal("abc" + Environment.NewLine + Environment.NewLine, xText);
    }

    [Fact]
    public void StringsHelpers() {
      Assert.Equal("abc", Strings.Truncate("abcdef", 3));
      Assert.Equal("ab", Strings.Truncate("ab", 3));
      var xPath = Path.GetTempFileName();
      File.WriteAllText(xPath, "abc");
      Assert.Equal("abc", Strings.LoadFromFile(xPath));
      File.Delete(xPath);
      // 1234.5m gets group separators and two decimals; the date keeps its day unpadded.
      Assert.Equal("1,234.50 EUR", Strings.EurosToString(1234.5m));
      Assert.Equal("Mar 5, 2026", Strings.DateToIntlString(new DateTime(2026, 3, 5)));
      // FixedLength pads on the right or cuts to the width, FixedLengthRight pads on the left.
      Assert.Equal("ab  |abc", Strings.FixedLength("ab", 4) + "|" + Strings.FixedLength("abcdef", 3));
      Assert.Equal("  ab|abc", Strings.FixedLengthRight("ab", 4) + "|" + Strings.FixedLengthRight("abcdef", 3));
    }

    [Fact]
    public void StringExtSplitsAndCompares() {
      // Each line is trimmed and empty ones dropped, while the space inside "b c" stays.
      Assert.Equal(new List<string> { "a", "b c" }, " a \r\n\n b c\n".SplitLinesTrimmed());
      Assert.True("abc".IsSame("ABC"));
      Assert.False("abc".IsSame("abd"));
    }

    [Fact]
    public void GlobalsDatesAndUsAmounts() {
      var xDate = new DateTime(2026, 12, 18);
      Assert.Equal("2026-12-18", Globals.FormatDateParam(xDate));
      Assert.Equal(xDate, Globals.ParseDateParam("2026-12-18"));
      Assert.Equal(1234.56m, Globals.ParseUSD("1,234.56"));
    }

    [Fact]
    public void SecurityEncodesAndDecodesPasswords() {
      var xEncoded = Security.EncodePassword("pässwörd");
      Assert.Equal("pässwörd", Security.DecodePassword(xEncoded));
      var xError = Assert.Throws<Exception>(() => Security.DecodePassword("not base64!"));
      Assert.StartsWith("Error in base64Decode", xError.Message);
    }

    class WordParser : Parser {
      public WordParser(string aText) : base(new StringReader(aText)) { }
      public void Run(TextWriter aWriter) { Execute(aWriter); }
      /// <summary>
      /// Reads tokens until mEOF; for "a  \"b c\" x.y.z" they are a, b c and x.y.z, and WalkBack
      /// keeps what follows the last '.', giving z.
      /// </summary>
      protected override void InternalExecute() {
        while (!mEOF) mWriter.Write(WalkBack(ReadString(), new[] { '.' }) + "|");
      }
    }

    [Fact]
    public void ParserRunsOnce() {
      var xParser = new WordParser("a  \"b c\" x.y.z");
      var xWriter = new StringWriter();
      xParser.Run(xWriter);
      Assert.Equal("a|b c|z|", xWriter.ToString());
      var xError = Assert.Throws<Exception>(() => xParser.Run(xWriter));
      Assert.Equal("Parser already completed.", xError.Message);
    }

    [Fact]
    public void TextReaderCopiesToWriter() {
      var xWriter = new StringWriter();
      new StringReader("ab\nc").CopyTo(xWriter);
      Assert.Equal("ab\nc", xWriter.ToString());
    }
  }
}
