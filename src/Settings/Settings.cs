/*
 * Loads per-user settings of type T from the local application data folder, creating and saving
 * defaults when none exist.
 */
using Torrerix.Core.Extensions;
using Torrerix.Core.XML;
using Environment = System.Environment;

namespace Torrerix.Core.Settings {
	public class Settings : Doc {
		protected string mPathname;

		public static T LoadUser<T>(string aName = null) where T : Settings {
			return Doc.Load<Settings, T>(Environment.SpecialFolder.LocalApplicationData, aName);
		}
	}
}
