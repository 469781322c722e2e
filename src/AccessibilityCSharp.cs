/*
 * Holds the modifier text that code generator methods such as CreateClass put before a declaration
 * through ToString. Each static property returns a new instance, and Custom can join two modifiers
 * into one.
 */
using System;

namespace VisionDeviceMirror
{
	public class Accessibility
	{
		private string Value { get; set; }

		private Accessibility(string value, Accessibility accessibility = null)
		{
			Value = value;
			// Custom("protected", Internal) gives "protected internal", with one space added
			// between the two parts.
			if (accessibility != null) { Value += " " + accessibility.Value; }
		}

		public static Accessibility Static
		{
			get
			{
				return new Accessibility("static");
			}
		}

		public static Accessibility PublicStatic
		{
			get
			{
				return new Accessibility("public static");
			}
		}

		public static Accessibility Public
		{
			get
			{
				return new Accessibility("public");
			}
		}

		public static Accessibility Private
		{
			get
			{
				return new Accessibility("private");
			}
		}

		public static Accessibility Internal
		{
			get
			{
				return new Accessibility("internal");
			}
		}

		public static Accessibility Protected
		{
			get
			{
				return new Accessibility("protected");
			}
		}

		/// <summary>
		/// The empty value still gets a space after it in CreateMethod, so the emitted line starts
		/// with a space before the return type.
		/// </summary>
		public static Accessibility Void
		{
			get
			{
				return new Accessibility("");
			}
		}

		public static Accessibility Default
		{
			get
			{
				return new Accessibility("");
			}
		}

		public static Accessibility Custom(string value, Accessibility accessibility = null)
		{
			return new Accessibility(value, accessibility);
		}

		public override String ToString()
		{
			return Value;
		}
	}
}
