/*
 * A StreamWriter with chaining operators: writer * text writes a line, and writer + text writes
 * the text alone.
 */
using System.Text;
using System.IO;

namespace Torrerix.Core.Streams {
  public class Writer : StreamWriter  {
    /// <summary>
    /// A BOM-free encoding that throws on invalid data, applied only through the stream
    /// constructor.
    /// </summary>
    protected static UTF8Encoding mUTF8NoBOM = new UTF8Encoding(false, true);
    public Writer(Stream aStream, bool aLeaveOpen) : base(aStream, mUTF8NoBOM, 1024, aLeaveOpen) { }
    /// <summary>
    /// The path constructor leaves StreamWriter's default encoding in place.
    /// </summary>
    public Writer(string aPathName) : base(aPathName){ }

    public static Writer operator *(Writer aWriter, string aValue) {
      aWriter.WriteLine(aValue);
      return aWriter;
    }
    public static Writer operator +(Writer aWriter, string aValue) {
      aWriter.Write(aValue);
      return aWriter;
    }
  }
}
