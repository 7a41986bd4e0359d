/*
 * Copies a text reader to a writer one character at a time, and checks whether a named entry
 * exists in an assembly's compiled resource set by listing that set's keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Collections;
using Torrerix.Core.Streams;

namespace Torrerix.Core {
	public static class TextReaderExt {
		public static void CopyTo(this TextReader aThis, TextWriter aWriter) {
			while (true) {
				var xInt = aThis.Read();
				if (xInt == -1) break;
				aWriter.Write((char)xInt);
			}
		}
	}

	public class Resources {
		public static bool ResourceExists(string aPath) {
			// GetExecutingAssembly here is always the assembly that holds this class, not the
			// caller's.
			return ResourceExists(Assembly.GetExecutingAssembly(), aPath);
		}

		public static bool ResourceExists(Assembly aAsm, string aPath) {
			// Only the path is lowered, so it matches keys stored in lower case.
			return GetResourcePaths(aAsm).Contains(aPath.ToLower());
		}

		public static IEnumerable<object> GetResourcePaths(Assembly aAsm) {
			var xCurrCulture = Thread.CurrentThread.CurrentCulture;
			var xName = aAsm.GetName().Name + ".g";
			var xMgr = new ResourceManager(xName, aAsm);

			try {
				var xSet = xMgr.GetResourceSet(xCurrCulture, true, true);
				foreach (DictionaryEntry xEntry in xSet) {
					yield return xEntry.Key;
				}
			}
			finally {
				xMgr.ReleaseAllResources();
			}
		}
	}
}
