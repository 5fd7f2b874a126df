namespace CalteZa.Common
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Diagnostics;
	using System.IO;
	using System.Text.RegularExpressions;
	using NUnit.Framework;

	/// <summary>
	/// Utility class for command lines arguments
	/// Allows structured access to command line arguments
	/// both unnamed and named (ie /switch, -switch, --switch)
	/// Named args can be specified using : or =, eg
	///     /switch:Value, /switch=Value
	/// Switch names are stored in lower case.
	/// </summary>
	public class Arguments
	{

		// Variables
		private ArrayList unnamed = new ArrayList (5);
		private StringDictionary named = new StringDictionary ();
		/// <summary>
		/// The character class ['|""] also holds '|', so a quoted value or item runs up to the
		/// first quote or pipe. Switch text is tried before the unnamed branch, so "-x" is a
		/// switch, while a lone "-" falls through to \S+.
		/// </summary>
		static Regex nameValueRegex = new Regex (@"
			([/-]|--)						                    # switches start with either -, --, or /
			(?<named>\w+)						                # name of a switch
			([:=]((['|""](?<value>[^'|""]+)['|""]) | (?<value>\S+)))?           # optionally followed by :value or =value
			|
			(?<unnamed>['|""][^'|""]+['|""]) | (?<unnamed>\S+)                  # capture an unnamed switch (such as a filename)
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		///  Constructor:  Processes a string array in the form of "/switch:value /bool-switch /switch=value value1 value2 value3"
		/// </summary>
		public Arguments (string [] args)
		{
			char [] quoteChars = { '\"', '\'' };
			if (args != null) // Make sure the strings are quoted properly in case they contain spaces in the name
				for (int i = 0; i < args.Length; ++i) {
					try {
						// This rewrites the caller's array in place. A path naming an existing
						// file is wrapped in single quotes so it stays one token after the join
						// below.
						if (!String.IsNullOrEmpty (args [i]) && !args [i].StartsWith ("\"") && !args [i].StartsWith ("'") && File.Exists (args [i]))
							args [i] = '\'' + args[i]+ '\'';
					} catch {
						// using an exception handler is slow, but it's okay since we're only testing each argument
						// once per instance of the command line app
					}
				}

			// Marry command line for Regex parsing
			string cmdLine = string.Join (" ", args);
			Trace.WriteLine (string.Format ("Argument: {0}", cmdLine));
			// The args are joined with spaces before matching, so tokens are split on whitespace,
			// not on array elements. One element may hold several switches, and an unquoted "two
			// files" yields two items.
			foreach (Match match in nameValueRegex.Matches (cmdLine)) {
				// Each match fills either the named or the unnamed group, never both, and a group
				// that did not take part reads as "".
				if (match.Groups ["unnamed"].Value != "") {
					// Trim drops any number of leading or trailing quotes of either kind,
					// including those added above.
					string unnamed_value = match.Groups ["unnamed"].Value.Trim (quoteChars);
					Trace.WriteLine (string.Format ("Unnamed switch: {0}", unnamed_value));
					unnamed.Add (unnamed_value);
				}
				
				if (match.Groups ["named"].Value != "") {
					string named_key = match.Groups ["named"].Value.ToLower ();
					// A bare flag such as "/help" is stored with an empty value, so callers test
					// it with ContainsKey.
					string named_value = match.Groups ["value"].Value.Trim (quoteChars);
					Trace.WriteLine (string.Format ("Named switch: {0}={1}", named_key, named_value));

					// StringDictionary.Add throws on an existing key, so a repeat overwrites
					// instead; "/input=foo /input=bar" leaves "bar".
					if (named.ContainsKey (named_key)) {
						named [named_key] = named_value;
					}
					else {
						named.Add (named_key, named_value);
					}
				}
			}
		}   // end Arguments constructor

		/// <summary>
		///  Retrieve a parsed argument value by name
		/// </summary>
		public StringDictionary Named { get { return named; } }
		/// <summary>
		///  Retrieve a parsed argument value by index
		/// </summary>
		public ArrayList Unnamed { get { return unnamed; } }

		/// <summary>
		/// Test fixture class to exercise this class
		/// </summary>
		[TestFixture]
		public class ArgumentsTestFixture
		{

			/// <summary>Test processing of named arguments</summary>
			[Test]
			public void TestNamedSwitches()
			{
				string[] systemCmdlineArgs =
					{"/input:diagram.file", "/sw1=\"test space.file\"", 
                     "-debug", "/help", "/output:some.code", "--anotherFlag", "--one='This can be anything!'" };
				Arguments cmdlineArg = new Arguments(systemCmdlineArgs);

				Assert.AreEqual("diagram.file", cmdlineArg.Named["input"]);
				Assert.AreEqual("test space.file", cmdlineArg.Named["sw1"]);
				Assert.IsTrue(cmdlineArg.Named.ContainsKey("debug"));
				Assert.IsTrue(cmdlineArg.Named.ContainsKey("help"));
				Assert.AreEqual("some.code", cmdlineArg.Named["output"]);
				// This passes because StringDictionary compares keys case-insensitively.
				Assert.IsTrue(cmdlineArg.Named.ContainsKey("anotherFlag"));
			    Assert.AreEqual("This can be anything!", cmdlineArg.Named["one"]);
			}   // end TestNamedSwitches

			/// <summary>Test processing of unnamed arguments</summary>
			[Test]
			public void TestUnnamedSwitches()
			{
				string[] systemCmdlineArgs =
					{"onefile", "two files", "now", "'file.txt'", "three.four", "\"Name with Spaces\""};
				Arguments cmdlineArg = new Arguments(systemCmdlineArgs);

				Assert.AreEqual("onefile", cmdlineArg.Unnamed[0]);
				// This holds only while no file named "two files" exists in the working directory;
				// otherwise it would be quoted and kept whole.
				Assert.AreEqual("two", cmdlineArg.Unnamed[1]);
				Assert.AreEqual("files", cmdlineArg.Unnamed[2]);
				Assert.AreEqual("now", cmdlineArg.Unnamed[3]);
				Assert.AreEqual("file.txt", cmdlineArg.Unnamed[4]);
				Assert.AreEqual("three.four", cmdlineArg.Unnamed[5]);
				Assert.AreEqual("Name with Spaces", cmdlineArg.Unnamed[6]);
			}	// end TestUnnamedSwitches

			/// <summary>Test processing of mixed styles of arguments</summary>
			[Test]
			public void TestMixedSwitches()
			{
				string[] systemCmdlineArgs = { "-sw1=hello -sw2=world", "file1", "/sw3=goodbye file2", "--sw4=\"two names\""};
				Arguments cmdlineArg = new Arguments(systemCmdlineArgs);

				Assert.AreEqual("file1", cmdlineArg.Unnamed[0]);
				Assert.AreEqual("file2", cmdlineArg.Unnamed[1]);
				Assert.AreEqual("hello", cmdlineArg.Named["sw1"]);
				Assert.AreEqual("world", cmdlineArg.Named["sw2"]);
				Assert.AreEqual("goodbye", cmdlineArg.Named["sw3"]);
				Assert.IsTrue(cmdlineArg.Named.ContainsKey("sw4"));
				Assert.AreEqual("two names", cmdlineArg.Named["sw4"]);

			}	// end TestMixedSwitches

			/// <summary>Test handling of double quotes</summary>
			[Test]
			public void FilenameWithSpacesTest()
			{
				string[] systemCmdlineArgs = {"/input=\"test   .pfw\""};
				Arguments cmdlineArg = new Arguments(systemCmdlineArgs);

				Assert.AreEqual("test   .pfw", cmdlineArg.Named["input"]);
			}   // end FilenameWithSpacesTest

			/// <summary>Test handling of duplicate named arguments.</summary>
			[Test]
			public void DuplicateNamedSwitchesTest()
			{
				string[] systemCmdlineArgs = {"/input=foo /input=bar"};
				Arguments cmdlineArg = new Arguments(systemCmdlineArgs);

				Assert.IsTrue(cmdlineArg.Named.ContainsKey("input"));
				Assert.AreEqual("bar", cmdlineArg.Named["input"]);
			}   // end DuplicateNamedSwitchesTest

			/// <summary>Test handling of duplicate unnamed arguments.</summary>
			[Test]
			public void DuplicateUnnamedSwitchesTest()
			{
				string[] systemCmdlineArgs = {"debug debug"};
				Arguments cmdlineArg = new Arguments(systemCmdlineArgs);

				Assert.AreEqual("debug", cmdlineArg.Unnamed[0]);
				Assert.AreEqual("debug", cmdlineArg.Unnamed[1]);
			}   // end DuplicateUnnamedSwitchesTest
		}   // end ArgumentsTestFixture
	}   // end Arguments
}   // end Namespace
