/*
 * A root XML document tied to a file: Load reads it through ObjectReader and Init records the
 * path, while Save writes the whole object through Item.Save. A new document gets a GUID in Init
 * and is saved at once, so the file exists after the first load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Torrerix.Core.Extensions;
using Environment = System.Environment;

namespace Torrerix.Core.XML {
	public class Doc : Item {
		static protected XmlSerializerNamespaces EmptyNS;

		static Doc() {
			EmptyNS = new XmlSerializerNamespaces();
			EmptyNS.Add("", "");
		}

		public Guid GUID { get; set; }

		public decimal Version { get; set; }

		protected string Tag;
		public string PathName;

		public Doc() {
			Version = decimal.One;
		}

		protected static XmlReader GetXmlReader(Stream aStream) {
			var xSettings = new XmlReaderSettings();
			// Item writes indented XML; ignoring whitespace keeps that indentation from looking
			// like a text value to ObjectReader.
			xSettings.IgnoreWhitespace = true;
			var rReader = XmlReader.Create(aStream, xSettings);

			// Skips the declaration so ObjectReader starts on the root element.
			while (!rReader.IsStartElement())
				rReader.Read();

			return rReader;
		}

		protected void Init(string aPathName) {
			PathName = aPathName;
			// A file read without a GUID attribute also gets one and is rewritten.
			if (GUID == Guid.Empty) {
				GUID = Guid.NewGuid();
				Save();
			}
		}

		public static T Load<TForBaseNS, T>(Environment.SpecialFolder aPath, string aDocName = null, bool aMustExist = false, decimal aMinVersion = 1.0m) where T : Doc {
			if (string.IsNullOrWhiteSpace(aDocName)) aDocName = typeof(T).Name;
			if (!Path.HasExtension(aDocName)) aDocName = Path.ChangeExtension(aDocName, "xml");

			var xFile = PathHelper.SpecialPathName(aPath, aDocName);
			// Passed to ObjectReader, which hands them to TypeHelper.GetType to resolve element
			// names into types.
			var xDefNS = new List<string> { typeof(TForBaseNS).Namespace, typeof(T).Namespace };
            var rDoc = (T)Load(xFile, xDefNS, typeof(T).Name, aMustExist, aMinVersion);
            if (rDoc == null) {
                // Needs a public parameterless constructor; Init then saves this new default
                // document.
                rDoc = (T)Activator.CreateInstance(typeof(T));
                rDoc.Init(xFile);
            }

			return rDoc;
		}

		public static Doc Load(string aPathName, List<string> aDefaultNameSpaces, string aRootTag, bool aMustExist = true, decimal aMinVersion = 1.0m) {
			Doc rDoc;

			// With aMustExist set, a missing file makes the FileStream throw instead of returning
			// null.
			if (aMustExist || File.Exists(aPathName)) {
				using (var xFileStream = new FileStream(aPathName, FileMode.Open, FileAccess.Read))
				using (var xReader = GetXmlReader(xFileStream)) {
					var xObjReader = new ObjectReader(xReader, aDefaultNameSpaces);
					rDoc = (Doc)xObjReader.ReadObject();
				}
				rDoc.Init(aPathName);
			}
			else {
				return null;
			}

			return rDoc;
		}

		public virtual void Save(string aPathname = null) {
			if (aPathname != null) PathName = aPathname;
			// Serialising to memory first means a failure leaves the existing file untouched; only
			// after that is the file truncated and rewritten.
			using (var xStream = new MemoryStream()) {
				Save(xStream);
				using (var xFileStream = new FileStream(PathName, FileMode.OpenOrCreate, FileAccess.Write)) {
					xFileStream.SetLength(0);
					xStream.Position = 0;
					xStream.WriteTo(xFileStream);
				}
			}
		}
	}
}
