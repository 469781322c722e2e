using System;
using System.Collections.Generic;
using System.Text;

namespace VisionDeviceMirror
{
	/// <summary>
	/// Emits C# source into one buffer. Every Create call that opens a brace raises Indentation by
	/// one and must be paired with its Close call, or every later line is indented wrongly.
	/// </summary>
	public class CodeGeneratorCSharp : ICodeGenerator
	{
		private int Indentation { get; set; }
		private StringBuilder CodeBuilder = new StringBuilder ();

		public CodeGeneratorCSharp ()
		{
			Indentation = 0;
		}

		/// <summary>
		/// Create variable
		/// </summary>
		/// <param name="name">Variable name</param>
		/// <param name="type">Variable type</param>
		/// <param name="value">Variable value</param>
		public void CreateVariable (String name, String type, String value)
		{
			// A null or empty value leaves a bare declaration such as "int count;".
			WriteIndented (type + " " + name);
			if (!String.IsNullOrEmpty (value)) {
				Write (" = " + value);
			}
			WriteLine (";");
		}

		/// <summary>
		/// Create namespace.
		/// </summary>
		/// <param name="name">Namespace name</param>
		public void CreateNamespace (String name)
		{
			WriteIndentedLine ("namespace " + name);
			WriteIndentedLine ("{");
			Indentation ++;
		}

		/// <summary>
		/// Close Namespace
		/// </summary>
		public void CloseNamespace ()
		{
			// The level is lowered before writing, so the closing brace lines up with its opening
			// line.
			Indentation --;
			WriteIndentedLine ("}");
		}

		/// <summary>
		/// Create comment.
        /// </summary>
		public void CreateComment ()
		{
			// Neither comment call ends the line, so the caller writes the text and line breaks in
			// between.
			WriteIndented ("/*");
		}

		/// <summary>
		/// Close current comment
		/// </summary>
		public void CloseComment ()
		{
			WriteIndented ("*/");
		}

		/// <summary>
		/// Write textual Description using special for all generators comments
		/// </summary>
		/// <param name="description">Description</param>
		public void WriteDescription (String description)
		{
			// No line break is written here; the caller ends the line.
			WriteIndented ("/// " + description);
		}

		/// <summary>
		/// Create class
		/// </summary>
		/// <param name="accessibility">Accessibility</param>
		/// <param name="name">Class Name</param>
		public void CreateClass (Accessibility accessibility, String name)
		{
			WriteIndentedLine (accessibility.ToString () + " class " + name);
			WriteIndentedLine ("{");
			Indentation ++;
		}
	
		/// <summary>
		/// Close class
		/// </summary>
		public void CloseClass ()
		{
			Indentation --;
			WriteIndentedLine ("}");
		}

		/// <summary>
		/// Create interface
		/// </summary>
		/// <param name="accessibility">Accessibility</param>
		/// <param name="name">Interface Name</param>
		public void CreateInterface (Accessibility accessibility, String name)
		{
			WriteIndentedLine (accessibility.ToString () + " interface " + name);
			WriteIndentedLine ("{");
			Indentation ++;
		}
        
		/// <summary>
		/// Close interface
		/// </summary>
		public void CloseInterface ()
		{
			// Interfaces close exactly like classes: one level out, then a closing brace.
			CloseClass ();
		}
        
		/// <summary>
		/// Create struct
		/// </summary>
		/// <param name="accessibility">Accessibility</param>
		/// <param name="name">Struct Name</param>
		public void CreateStruct (Accessibility accessibility, String name)
		{
			WriteIndentedLine (accessibility.ToString () + " struct " + name);
			WriteIndentedLine ("{");
			Indentation ++;
		}

		/// <summary>
		/// Close struct
		/// </summary>
		public void CloseStruct ()
		{
			Indentation --;
			WriteIndentedLine ("}");
		}

		/// <summary>
		/// Create method
		/// </summary>
		/// <param name="accessibility">Accessibility</param>
		/// <param name="name">Method Name</param>
		/// <param name="parameters">Array of parameter types and variable names (Key: VariableName, Value: TypeName)</param>
		/// <param name="returnType">Return type</param>
		public void CreateMethod (Accessibility accessibility, String name, Dictionary<String, String> parameters, String returnType)
		{
			// Parameters are written as "Type name" from each pair's Value and Key, comma
			// separated, in the dictionary's enumeration order. {"count":"int"} gives "(int
			// count)" and an empty dictionary gives "()".
			WriteIndented (accessibility.ToString () + " " + returnType + " " + name + "(");
			bool isFirst = true;
			foreach (var parameter in parameters) {
				if (!isFirst) { this.Write (", "); }
				Write (parameter.Value + " " + parameter.Key);
				isFirst = false;
			}
			WriteLine (")");
			WriteIndentedLine ("{");
			Indentation ++;
		}

		/// <summary>
		/// Close method
		/// </summary>
		public void CloseMethod ()
		{
			Indentation --;
			WriteIndentedLine ("}");
		}

		/// <summary>
		/// Create property
		/// </summary>
		/// <param name="accessibility">Accessibility</param>
		/// <param name="name">Property Name</param>
		/// <param name="type">Property Type</param>
		public void CreateProperty (Accessibility accessibility, String name, String type)
		{
			WriteIndentedLine (accessibility.ToString () + " " + type + " " + name + " { get; set; }");
		}

		/// <summary>
		/// Create computed property
		/// </summary>
		/// <param name="accessibility">Accessibility</param>
		/// <param name="name">Property Name</param>
		/// <param name="type">Property Type</param>
		public void CreateComputedProperty (Accessibility accessibility, String name, String type)
		{
			// The body stays open. The caller writes the accessors and then calls
			// CloseComputedProperty to drop the level again.
			WriteIndentedLine (accessibility.ToString () + " " + type + " " + name + " {");
			Indentation ++;
		}
		/// <summary>
		/// Closes the computed property.
		/// </summary>
		public void CloseComputedProperty ()
		{
			Indentation --;
			WriteIndentedLine ("}");
		}

		/// <summary>
		/// Create method
		/// </summary>
		/// <param name="name">Method Name</param>
		/// <param name="parameters">Array of parameter types and variable names (Key: VariableName, Value: TypeName)</param>
		/// <param name="returnType">Return type</param>
		public void CreateMethodInterface (String name, Dictionary<String, String> parameters, String returnType)
		{
			WriteIndented (returnType + " " + name + "(");
			bool isFirst = true;
			foreach (var parameter in parameters) {
				if (!isFirst) { this.Write (", "); }
				Write (parameter.Value + " " + parameter.Key);
				isFirst = false;
			}
			// Interface members end with a semicolon and open no body, so Indentation is
			// unchanged.
			WriteLine (");");
		}

		/// <summary>
		/// Create property
		/// </summary>
		/// <param name="name">Property Name</param>
		/// <param name="type">Property Type</param>
		public void CreatePropertyInterface (String name, String type)
		{
			WriteIndentedLine (type + " " + name + " { get; set; }");
		}

		/// <summary>
		/// Create property
		/// </summary>
		/// <param name="name">Property Name</param>
		/// <param name="type">Property Type</param>
		public void CreateComputedPropertyInterface (String name, String type)
		{
			WriteIndentedLine (type + " " + name + " { get; }");
		}

		/// <summary>
		/// Write Indentation for current position
		/// </summary>
		public void WriteIndentation ()
		{
			// Writes one tab per level, so at level 2 a line starts with two tabs.
			for (int i = 0; i < Indentation; i++) {
				WriteWithoutIndentation ("\t");
			}
		}

		/// <summary>
		/// Write without indentation and without new line.
		/// </summary>
		/// <param name="value">Value</param>
		public void Write (String value)
		{
			WriteWithoutIndentation (value);
		}

		/// <summary>
		/// Write without indentation with new New Line
		/// </summary>
		/// <param name="value">Value</param>
		public void WriteLine (String value)
		{
			// Line breaks are always "\n", whatever the platform.
			Write (value + "\n");
		}

		/// <summary>
		/// Write with indentation for current level/position.
		/// </summary>
		/// <param name="value">Value</param>
		public void WriteIndented (String value)
		{
			WriteIndentation ();
			WriteWithoutIndentation (value);
		}

		/// <summary>
		/// Write with indentation for current level/position with new New Line.
		/// </summary>
		/// <param name="value">Value</param>
		public void WriteIndentedLine (String value)
		{
			// Indentation is written once at the start, so a value holding its own line breaks
			// indents only its first line.
			WriteIndented (value + "\n");
		}
		     
		/// <summary>
		/// Performs new line.
		/// </summary>
		/// <param name="times">How many times</param>
		public void NewLine (int times = 1)
		{
			// Zero or a negative count writes nothing.
			for (int i = 0; i < times; i++) {
				WriteWithoutIndentation ("\n");
			}
		}

		/// <summary>
		/// Clear Generator
		/// </summary>
		public void Clear ()
		{
			// Resets both the buffer and the level, so the instance can start a new file with no
			// stray level left behind.
			Indentation = 0;
			CodeBuilder.Remove (0, CodeBuilder.Length);
		}

		/// <summary>
		/// Low level function for writing not indented raw output
		/// </summary>
		/// <param name="value">value</param>
		public void WriteWithoutIndentation (String value)
		{
			// Every other write goes through here, so this is the only place output reaches the
			// buffer.
			CodeBuilder.Append (value);
		}

		/// <summary>
		/// Gets the code.
		/// </summary>
		/// <returns>The code.</returns>
		public string GetCode ()
		{
			return CodeBuilder.ToString ();
		}
	}
}
