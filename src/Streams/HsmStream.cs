/*
 * Keeps written data in a MemoryStream until it grows past a flush size, then copies it into a
 * temporary file stream and carries on there; every other Stream member forwards to whichever
 * stream is current. In debug mode each instance writes straight to a numbered file from the
 * moment it is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torrerix.Core.Debug;

namespace Torrerix.Core.Streams {
	public class HsmStream : Stream {
		protected Stream mInnerStream;
		/// <summary>
		/// Default limit for new instances created with -1; changing it does not affect existing
		/// streams.
		/// </summary>
		public static int FlushSize = 65536;
		protected int mFlushSize;
		protected bool mTransient;
		protected bool mIsConverted;
		protected string mPathname;
		protected static bool mDebugMode = false;
		protected static int mDebugIdx;

		public HsmStream()
			: this(-1, true) {
		}

		public HsmStream(bool aTransient)
			: this(-1, aTransient) {
		}

		public HsmStream(int aFlushSize, bool aTransient) {
			mInnerStream = new MemoryStream();
			mFlushSize = aFlushSize == -1 ? FlushSize : aFlushSize;
			mTransient = aTransient;
			if (mDebugMode) {
				// With a limit of zero and the stream already converted, everything goes to the
				// debug file.
				mFlushSize = 0;
				mTransient = false;
				Convert(0);
				Log.WriteLine("HsmConvert: " + mPathname);
			}
		}

		/// <summary>
		/// Disposes whichever stream is current, memory or file.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (mInnerStream != null) {
				mInnerStream.Dispose();
				mInnerStream = null;
			}
			base.Dispose(disposing);
		}

		protected static string DebugPathname(int aIdx) {
			return Path.Combine("c:\\temp", "HSM-" + aIdx.ToString("00") + ".txt");
		}

		public static void EnableDebugMode() {
			mDebugIdx = 1;
			mDebugMode = true;

			for (int i = 1; i <= 99; i++) {
				// Clears earlier debug files because Convert opens them with CreateNew, which
				// fails if the file already exists.
				File.Delete(DebugPathname(i));
			}
		}

		public string Pathname {
			get { return mPathname; }
		}

		public bool IsFlushed {
			get { return mIsConverted; }
		}

		protected void Convert(long aSize) {
			if (mIsConverted)
				throw new Exception("Stream is already converted.");

			Stream xNewStream;

			if (mDebugMode) {
				lock (typeof(HsmStream)) {
					mPathname = DebugPathname(mDebugIdx);
					mDebugIdx++;
					if (mDebugIdx == 100) throw new Exception("Debug file limit reached.");
				}
				xNewStream = File.Open(mPathname, FileMode.CreateNew);
			}
			else {
				var xTempFile = new TempFileStream(mTransient);
				mPathname = xTempFile.Pathname;
				xNewStream = xTempFile;
			}

			mInnerStream.Position = 0;
			// Cuts the memory data to aSize before copying, so the new stream ends at aSize and
			// its position stands there.
			mInnerStream.SetLength(aSize);
			mInnerStream.CopyTo(xNewStream);

			mInnerStream.Dispose();
			mInnerStream = xNewStream;
			mIsConverted = true;
		}

		public override void Write(byte[] buffer, int offset, int aCount) {
			// Example with the default 65536: at position 65000, writing 1000 bytes reaches 66000,
			// so the first 65000 bytes move to the file and the write continues there.
			if ((!mIsConverted) && (Position + aCount > mFlushSize)) {
				Convert(Position);
			}
			mInnerStream.Write(buffer, offset, aCount);
		}

		public override int Read(byte[] buffer, int offset, int count) {
			return mInnerStream.Read(buffer, offset, count);
		}

		public override void SetLength(long aNewSize) {
			if ((!mIsConverted) && (aNewSize > mFlushSize)) {
				// All the data moves to the file; the position is kept across Convert, which leaves
				// the new stream at the end of the copied data.
				var xPos = mInnerStream.Position;
				Convert(mInnerStream.Length);
				mInnerStream.Position = xPos;
			}
			mInnerStream.SetLength(aNewSize);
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
