using System;
using System.Collections.Generic;

namespace Ver.Example
{
	static class Program
	{
		/// <summary>
		/// The first argument is a ranges text, the rest are versions: prints the ranges, then each
		/// version, sorted with its suffixes, as in or out of them.
		/// </summary>
		static int Main(string[] args)
		{
			if (args.Length < 2) {
				Console.Error.WriteLine ("usage: Example RANGES VERSION...");
				return 1;
			}
			try {
				Ranges ranges = new Ranges (args [0]);
				List<Ver> versions = new List<Ver> ();
				for (int i = 1; i < args.Length; i++) {
					versions.Add (new Ver (args [i]));
				}
				versions.Sort ((a, b) => a.CompareToWithSuffix (b));
				Console.WriteLine ("ranges: " + ranges.ToString ());
				foreach (Ver v in versions) {
					Console.WriteLine (v.ToString () + (ranges.In (v) ? " in" : " out"));
				}
			} catch (ArgumentException e) {
				Console.Error.WriteLine (e.Message);
				return 1;
			}
			return 0;
		}
	}
}
