/*
 * Gives derived parsers a one-character lookahead over a TextReader: each Read shifts mCharNext
 * into mChar and mChar into mCharPrev, and the token helpers build on that window. A derived class
 * implements InternalExecute and calls Execute once, which closes the reader when done.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Torrerix.Core
{
    public abstract class Parser
    {
        protected TextReader mReader;
        protected TextWriter mWriter;
        protected bool mEOF;
        protected bool mAbort;

        protected char mCharNull = '\0';
        /// <summary>
        /// A U+FFFF character in the input is also taken as end of input.
        /// </summary>
        protected char mCharEOF = (Char)0xFFFF;
        protected char mChar, mCharNext, mCharPrev;

        public Parser(TextReader aReader)
        {
            mReader = aReader;
            // Primes the window, so mCharNext holds the first input character and the first Read
            // in InternalExecute moves it into mChar.
            Read();
        }

        protected void Abort()
        {
            mAbort = true;
        } 

        protected void Execute(TextWriter aWriter = null)
        {
            mWriter = aWriter;

            try
            {
                if (mReader == null)
                    throw new Exception("Parser already completed.");

                InternalExecute();
                if (aWriter != null) aWriter.Flush();
            }
            finally
            {
                // Clearing the reader makes the parser single-use; a second Execute never reaches
                // InternalExecute.
                mReader?.Close();
                mReader = null;
            }
        }

        protected abstract void InternalExecute();        

        protected virtual bool Read()
        {
            mCharPrev = mChar;
            mChar = mCharNext;
            mEOF = mChar == mCharEOF;
            if (mEOF)
                mCharNext = mCharNull;
            else
            {
                int xNext = -1;

                // After Abort, the character already in mCharNext is still delivered, and the Read
                // after that returns false.
                if (!mAbort) xNext = mReader.Read();
                mCharNext = xNext == -1 ? mCharEOF : (char)xNext;
            }

            return !mEOF;
        }

        protected string Read(int aCount)
        {
            var sb = new StringBuilder();
            for (; aCount > 0 && Read(); aCount--)
            {
                sb.Append(mChar);
            }
            return sb.ToString();
        }

        protected string ReadUntil(char aMarker)
        {
            var result = new StringBuilder();
            while (Read())
            {
                // The marker is consumed but not returned; at end of input, everything read so far
                // comes back.
                if (mChar == aMarker) break;
                result.Append(mChar);
            }
            return result.ToString();
        }

        protected static string WalkBack(string aInput, char[] aMarkers)
        {
            // Example: "a.b.c" with '.' gives "c"; with no marker the input comes back whole.
            for (var i = aInput.Length - 1; i >= 0; i--)
            {
                if (aMarkers.Contains(aInput[i])) return aInput.Substring(i + 1);
            }
            return aInput;
        }

        /// <summary>
        /// Tests mCharNext, so it stops with the first non-whitespace character still unread for
        /// the next Read.
        /// </summary>
        protected void SkipWhitespace()
        {
            while (char.IsWhiteSpace(mCharNext) && Read()) ;
        }

        protected void SkipNonWhitespace()
        {
            while (!char.IsWhiteSpace(mCharNext) && Read()) ;
        }

        protected string ReadString(char aAltTermChar = '\0')
        {
            var sb = new StringBuilder();
            SkipWhitespace();
            // A quoted value keeps its spaces and ends at the next quote, which is consumed.
            if (mCharNext == '"')
            {
                Read();
                while (Read())
                {
                    if (mChar == '"')
                        break;
                    sb.Append(mChar);
                }
            }
            else
            {
                while (Read())
                {
                    if (char.IsWhiteSpace(mChar) || mChar == aAltTermChar) break;
                    sb.Append(mChar);
                }
            }

            return sb.ToString();
        }
    }
}
