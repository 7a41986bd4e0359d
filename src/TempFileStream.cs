/*
 * Provides a read-write file stream over a fresh temporary file and forwards every stream call to
 * it. When the stream is transient, it deletes the file on disposal. HsmStream uses it as the
 * place it moves buffered data to.
 */
using System.IO;

namespace Torrerix.Core
{
public class TempFileStream : Stream
{
	protected Stream mInnerStream;
	protected bool mTransient;
	protected string mPathname;
	public TempFileStream(bool aTransient)
	{
		// GetTempFileName creates an empty, uniquely named file, so OpenOrCreate opens that file
		// rather than making a new one.
		mPathname = System.IO.Path.GetTempFileName();
		mInnerStream = new System.IO.FileStream(mPathname, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		mTransient = aTransient;
	}

	public string Pathname { get { return mPathname; } }

	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		mInnerStream.Dispose();
		// Non-transient files stay on disk for the caller to reach through Pathname.
		if (mTransient)
			File.Delete(mPathname);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		mInnerStream.Write(buffer, offset, count);
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return mInnerStream.Read(buffer, offset, count);
	}

	public override void SetLength(long value)
	{
		mInnerStream.SetLength(value);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return mInnerStream.Seek(offset, origin);
	}
	public override void Flush()
	{
		mInnerStream.Flush();
	}

	public override bool CanWrite { get { return mInnerStream.CanWrite; } }
	public override bool CanSeek { get { return mInnerStream.CanSeek; } }
	public override bool CanRead { get { return mInnerStream.CanRead; } }
	public override long Position { get { return mInnerStream.Position; } set { mInnerStream.Position = value; } }
	public override long Length { get { return mInnerStream.Length; } }
}
}
