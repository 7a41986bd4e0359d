/*
 * Serialises any Item to indented XML through ObjectWriter, either into a stream or into a string.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Torrerix.Core.XML {
	public abstract class Item {
		/// <summary>
		/// A field, so ObjectWriter, which walks only properties, never writes it; ObjectReader
		/// sets it while reading.
		/// </summary>
		public Item Parent;

		protected static XmlWriter GetXmlWriter(Stream aStream) {
			var xSettings = new XmlWriterSettings();
			xSettings.Indent = true;
			xSettings.IndentChars = "  ";
			xSettings.NewLineChars = "\r\n";
			xSettings.NewLineHandling = NewLineHandling.Replace;
			var rWriter = XmlWriter.Create(aStream, xSettings);
			rWriter.WriteStartDocument();
			return rWriter;
		}

		public void Save(Stream aStream) {
			// Disposing the writer flushes it but leaves aStream open, because CloseOutput
			// defaults to false.
			using (var xWriter = GetXmlWriter(aStream)) {
				var xObjWriter = new ObjectWriter(xWriter);
				xObjWriter.WriteObject(this);
			}
		}

		public string ToXmlString() {
			using (var xMemStream = new MemoryStream()) {
				Save(xMemStream);
				xMemStream.Position = 0;
				return new StreamReader(xMemStream).ReadToEnd();
			}
		}
	}
}
