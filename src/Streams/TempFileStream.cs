/*
 * A Stream that forwards every operation to a FileStream on a new temporary file and, when
 * transient, deletes that file on dispose.
 */
using System.IO;

namespace Torrerix.Core.Streams {
  public class TempFileStream : Stream {
    protected Stream mInnerStream;
    protected bool mTransient;
    protected string mPathname;

    public TempFileStream(bool aTransient) {
      // GetTempFileName creates an empty file, which OpenOrCreate then opens for reading and
      // writing.
      mPathname = Path.GetTempFileName();
      mInnerStream = new FileStream(mPathname, FileMode.OpenOrCreate, FileAccess.ReadWrite);
      mTransient = aTransient;
    }

    /// <summary>
    /// A non-transient file stays after disposal, and this path lets callers reach its data
    /// afterwards.
    /// </summary>
    public string Pathname { get { return mPathname; } }
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
      // The inner stream is closed before the delete because, on Windows, an open handle would
      // block removing the file.
      mInnerStream.Dispose();
      if (mTransient) {
        File.Delete(mPathname);
      }
    }

    public override void Write(byte[] buffer, int offset, int count) {
      mInnerStream.Write(buffer, offset, count);
    }
    public override int Read(byte[] buffer, int offset, int count) {
      return mInnerStream.Read(buffer, offset, count);
    }
    public override void SetLength(long value) {
      mInnerStream.SetLength(value);
    }
    public override long Seek(long aOffset, SeekOrigin aOrigin) {
      return mInnerStream.Seek(aOffset, aOrigin);
    }
    public override void Flush() {
      mInnerStream.Flush();
    }
    public override long Position { get => mInnerStream.Position; set => mInnerStream.Position = value; }
    public override long Length { get => mInnerStream.Length; }
    public override bool CanWrite { get => mInnerStream.CanWrite; }
    public override bool CanSeek { get => mInnerStream.CanSeek; }
    public override bool CanRead { get => mInnerStream.CanRead; }
  }
}
