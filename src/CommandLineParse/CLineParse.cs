/*
 * Splits a raw argument array into named options, each followed by its values. SplitCommandLine
 * walks the array once. An argument starting with '/' or '-' opens a new option, and every
 * argument after it up to the next such argument becomes a value, with surrounding double quotes
 * trimmed. Callers then read the values through CommandLineOption, which throws
 * CommandLineParserException when a single value is required but a different count was given.
 */
namespace CommandLineParse 
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;

    internal class CommandLineParserException : ApplicationException
	{
		public CommandLineParserException (string message)
			: base(message)
		{;}
	}

    
    /// <summary>
    /// CommandLine parser class.
    /// </summary>
	public class CommandLineParser
	{
		public CommandLineParser ( )
		{;}

		/// <summary>
		/// Example: {"/f", "\"out.txt\"", "-c"} yields option "f" with value out.txt and option "c"
		/// with no values. If the first argument lacks a prefix, the method throws at once; an
		/// empty array yields an empty result.
		/// </summary>
		public static CommandLineOption[] SplitCommandLine ( string[] args )
		{
			ArrayList commandLineOptions = new ArrayList();

			int argIndex = 0;
			while (argIndex < args.Length)
			{
				if (!isAnOptionString(args[argIndex]))
					throw new CommandLineParserException("Option expected: \""+args[argIndex]+"\"");

				// Substring(1) removes just one prefix character, so "//x" becomes option "/x".
				// The index moves past the option before its values are collected.
				string					optionString = args[argIndex++].Substring(1);
				StringCollection		optionValues = new StringCollection();

				while (argIndex < args.Length)
				{
					if (isAnOptionString(args[argIndex]))
						break;
					else
						optionValues.Add(args[argIndex++].Trim(new Char[] { '"' }));
				}

				string[] values = new string[optionValues.Count];
				optionValues.CopyTo(values,0);

				commandLineOptions.Add(new CommandLineOption(optionString,values));
			}

			CommandLineOption[] options = new CommandLineOption[commandLineOptions.Count];
			commandLineOptions.CopyTo(options,0);

			return options;
		}

        private static bool isAnOptionString(string text)
		{
			if ((text[0] == '/') || (text[0] == '-'))
				return true;
			else
				return false;
		}
	}

    /// <summary>
    /// CommandLine option class.
    /// </summary>
	public class CommandLineOption
	{
		private	string		optionString;
		private	string[]	valueStrings;

		public string		OptionString
		{
			get
			{
				return optionString;
			}
		}

		public string[]		ValueStrings
		{
			get
			{
				return valueStrings;
			}
		}

		public string GetSingleStringValue ( )
		{
			// Both zero values, as a flag has, and two or more values throw here.
			if (valueStrings.Length != 1)
				throw new CommandLineParserException("Single value expected for option \""+optionString+"\": "+valueStrings.Length.ToString()+" values supplied");

			return valueStrings[0];
		}

		public CommandLineOption ( string optionString, string[] valueStrings )
		{
			this.optionString = optionString;
			this.valueStrings = valueStrings;
		}
	}

}
