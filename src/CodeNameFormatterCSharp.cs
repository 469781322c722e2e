/*
 * Turns free-form names into C# identifiers. Every public method first builds a PascalCase form
 * with UppercaseNameFromString, and VariableNameFrom then lowers its first character.
 */
using System;
using System.Linq;

namespace VisionDeviceMirror
{
	public class CodeNameFormatterCSharp : ICodeNameFormatter
	{
		#region ICodeNameFormatter implementation

		public string VariableNameFrom (string name)
		{
			// "max speed" becomes "MaxSpeed" and then "maxSpeed".
			return LowercaseFirst (UppercaseNameFromString (name));
		}

		public string NamespaceNameFrom (string name)
		{
			return UppercaseNameFromString (name);
		}

		public string MethodNameFrom (string name)
		{
			return UppercaseNameFromString (name);
		}

		public string ClassNameFrom (string name)
		{
			return UppercaseNameFromString (name);
		}

		public string StructNameFrom (string name)
		{
			return UppercaseNameFromString (name);
		}

		public string PropertyNameFrom (string name)
		{
			return UppercaseNameFromString (name);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Replaces all spaces with underscore and transform string to UpperCase convention for C# names
		/// </summary>
		private string UppercaseNameFromString (string str)
		{
			// Spaces become underscores and every other character that is not a letter, digit or
			// underscore is dropped. Each underscore is then removed and the next character is
			// upper-cased, while a run of underscores collapses to one. For example, "max speed 2"
			// goes to "max_speed_2" and then "maxSpeed2".
			String noSpaceName = str.Select (character => character == ' ' ? '_' : character).Where (character => Char.IsLetter (character) || Char.IsDigit (character) || character == '_').Aggregate ("", (outputString, character) => 
				String.IsNullOrEmpty(outputString)|| outputString.Last() != '_' ? outputString + character : outputString.Remove(outputString.Length-1) + Char.ToUpper(character)
			);

			if (String.IsNullOrEmpty (noSpaceName))
				return String.Empty;

			String upperCasedName = Char.ToUpper (noSpaceName [0]) + noSpaceName.Substring (1);
			// An identifier cannot start with a digit, so "2nd value" becomes "2ndValue" and is
			// returned as "_2ndValue".
			if (Char.IsDigit (upperCasedName [0]))
				return "_" + upperCasedName;
			return upperCasedName;
		}

		private string LowercaseFirst (string str)
		{
			if (String.IsNullOrEmpty (str))
				return String.Empty;

			if (Char.IsDigit (str [0]))
				return "_" + Char.ToLower (str [0]) + str.Substring (1);
			return Char.ToLower (str [0]) + str.Substring (1);
		}

		#endregion
	}
}
