/*
 * Buffers written bytes in memory and moves them into a file once a write or a length change would
 * pass a size threshold; after that, every call goes to the file. Convert does the move: it trims
 * the memory buffer to a given length, copies it into a TempFileStream (or a numbered debug file),
 * and swaps the inner stream. It sets mIsConverted so the move happens only once. Reads, seeks and
 * position go straight to whichever stream is current.
 */
using System;
using System.Collections.Generic;
using System.IO;    
using System.Linq;

namespace Torrerix.Core
{
	public class HsmStream : Stream
	{
		/// <summary>
		/// Default threshold in bytes, used when a constructor is given -1.
		/// </summary>
		public static int FlushSize = 65536;

		protected Stream mInnerStream;
		protected int mFlushSize;
		protected bool mTransient;
		protected bool mIsConverted;
		protected string mPathname;
		protected static bool mDebugMode = false;
		protected static int mDebugIdx;

		public HsmStream() : this(-1, true)
		{
		}

		public HsmStream(bool aTransient) : this(-1, aTransient)
		{
		}

		public HsmStream(int aFlushSize, bool aTransient)
		{
			mInnerStream = new MemoryStream();
			// Example: with the default, a write that would end past byte 65536 moves the data to
			// a file.
			mFlushSize = aFlushSize == -1 ? FlushSize : aFlushSize;
			mTransient = aTransient;

			if (mDebugMode)
			{
				// Debug mode writes every stream to a numbered file at once and keeps that file.
				mFlushSize = 0;
				mTransient = false;
				Convert(0);
			}
		}

		protected override void Dispose(bool disposing)
		{
			mInnerStream.Dispose();
			base.Dispose(disposing);
		}

		protected static string DebugPathname(int aIdx)
		{
			return System.IO.Path.Combine(@"c:\temp", "HSM-" + aIdx.ToString("00") + ".txt");
		}

		// This method must be called early in the program.
		public static void SetDebugMode()
		{
			mDebugIdx = 1;
			mDebugMode = true;

			// Deleting names 01 to 99 first lets FileMode.CreateNew in Convert succeed.
			for (var debugIdx = 1; debugIdx <= 99; debugIdx++)
				File.Delete(DebugPathname(debugIdx));

		}

		public string Pathname { get { return mPathname; } }
		public bool IsFlushed { get { return mIsConverted; } }

		protected void Convert(long aSize)
		{
			if (mIsConverted)
				throw new Exception("Stream is already converted.");

			Stream newInnerStream;

			if (mDebugMode)
			{
				lock (typeof(HsmStream))
				{
					mPathname = DebugPathname(mDebugIdx);
					mDebugIdx++;

					// Assigning name 99 raises the counter to 100 and throws here, so that file is
					// never opened.
					if (mDebugIdx == 100)
						throw new Exception("Debug file limit reached.");
				}


				newInnerStream = System.IO.File.Open(mPathname, System.IO.FileMode.CreateNew);
			}
			else
			{
				var fileStream = new TempFileStream(mTransient);
				mPathname = fileStream.Pathname;
				newInnerStream = fileStream;
			}

			// CopyTo reads from the current position, so rewind to the beginning
			mInnerStream.Position = 0;

			// Bytes past aSize are dropped before the copy; after copying, the file's position
			// sits at aSize.
			mInnerStream.SetLength(aSize);

			mInnerStream.CopyTo(newInnerStream);

			mInnerStream.Dispose();
			mInnerStream = newInnerStream;
			mIsConverted = true;
		}

		public override void Write(byte[] buffer, int offset, int aCount)
		{
			// Converting at Position leaves the file positioned where this write begins.
			if (!mIsConverted && Position + aCount > mFlushSize)
				Convert(Position);

			mInnerStream.Write(buffer, offset, aCount);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return mInnerStream.Read(buffer, offset, count);
		}

		public override void SetLength(long aNewSize)
		{
			if (!mIsConverted && aNewSize > mFlushSize)
			{
				// Convert leaves the position at the copied length, so the caller's position is
				// put back afterwards.
				var xPos = mInnerStream.Position;
				Convert(mInnerStream.Length);
				mInnerStream.Position = xPos;
			}

			mInnerStream.SetLength(aNewSize);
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
