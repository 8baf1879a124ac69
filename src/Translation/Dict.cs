using System.Collections.Generic;

namespace Translation {
	/// <summary>
	/// A table of strings by key: the words of a language by word key, or the language files by
	/// culture code.
	/// </summary>
	public class Dict : Dictionary<string, string> {
	}
}
