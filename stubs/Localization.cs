// Stands in for I2 Localization (I2.Loc.LocalizationManager) and NGUI's Localization.Get: both read the one
// terms file the game ships beside its code (Localization/terms.txt, "key=text" lines, English); an unknown
// key comes back as itself.
using System;
using System.Collections.Generic;
using System.IO;

public static class Localization
{
	static Dictionary<string, string> terms;

	public static string Get(string key)
	{
		if (terms == null)
		{
			terms = new Dictionary<string, string>();
			string path = Path.Combine(AppContext.BaseDirectory, "Localization", "terms.txt");
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && !line.StartsWith("#")) terms[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
		}
		return key != null && terms.TryGetValue(key, out string text) ? text : key;
	}
}

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string GetTranslation(string Term) => Localization.Get(Term);
	}
}
