/*
 * Wraps a read-only FileStream, forwards every Stream member to it and can delete the file when
 * disposed.
 */
using System.IO;

namespace Torrerix.Core.Streams {
	public class ReadFile : Stream {
		protected Stream mInnerStream;
		protected bool mDeleteFile;
		protected string mPathname;

		public ReadFile(string aPathname, bool aDeleteFile = false) {
			mPathname = aPathname;
			// Opened read-only, so Write and SetLength on it throw NotSupportedException.
			mInnerStream = new FileStream(aPathname, FileMode.Open, FileAccess.Read);
			mDeleteFile = aDeleteFile;
		}

		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);

			// The handle is released before File.Delete runs, because the delete would fail while
			// the file is still open.
			mInnerStream.Dispose();
			if (mDeleteFile) File.Delete(mPathname);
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

		public override long Position {
			get { return mInnerStream.Position; }
			set { mInnerStream.Position = value; }
		}

		public override long Length {
			get { return mInnerStream.Length; }
		}

		public override bool CanWrite {
			get { return mInnerStream.CanWrite; }
		}

		public override bool CanSeek {
			get { return mInnerStream.CanSeek; }
		}

		public override bool CanRead {
			get { return mInnerStream.CanRead; }
		}
	}
}
