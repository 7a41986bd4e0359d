/*
 * Writes UTF-8 text without a byte order mark to a stream and leaves that stream open after
 * disposal.
 */
using System.Text;
using System.Runtime.CompilerServices;

namespace Torrerix.Core
{
public class StreamWriter2 : System.IO.StreamWriter
{
	protected static UTF8Encoding mUTF8NoBOM = new System.Text.UTF8Encoding(false, true);
	public StreamWriter2(System.IO.Stream aStream) : base(aStream, mUTF8NoBOM, 1024, true)
	{
	}
}
}
