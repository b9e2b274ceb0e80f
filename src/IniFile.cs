using System;
using System.IO;

namespace Ini {
	// Reads values from an INI file, in managed code so that it also runs under Mono.
	public class IniFile {
		private string path;

		public IniFile(string iniPath) {
			path = iniPath;
		}

		// Returns the trimmed value of 'key' under '[section]', or "" when either is absent.
		public string IniReadValue(string section, string key) {
			bool inSection = false;
			foreach ( string rawLine in File.ReadAllLines(path) ) {
				string line = rawLine.Trim();
				if ( line.StartsWith("[") && line.EndsWith("]") ) {
					// Every header resets inSection, so a later section ends the earlier one;
					// names ignore case.
					inSection = string.Equals(line.Substring(1, line.Length-2).Trim(), section, StringComparison.OrdinalIgnoreCase);
				} else if ( inSection ) {
					int equals = line.IndexOf('=');
					// Lines lacking '=' or starting with it are skipped; first match wins.
					if ( equals>0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase) ) {
						return line.Substring(equals+1).Trim();
					}
				}
			}
			return "";
		}
	}
}
