/*
 * Reads the device's content as JSON over HTTP and hands the resulting dictionary to
 * VisionDeviceMirrorCodeGenerator, built with the C# formatter, writer, type adapter and renamer
 * factory. The generated text is then written to the output file. Command-line options can
 * override the address, port, output path and mirror class name, and flags turn on tool interfaces
 * and verbose output.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Net;
using System.Linq;

namespace VisionDeviceMirror
{
	class Program
	{
		/// <summary>
		/// Set by the --interface or -i flag and passed to GenerateCode.
		/// </summary>
		private static bool generateToolInterfaces;
		/// <summary>
		/// Gates PrintMessage output and the final wait for input.
		/// </summary>
		private static bool verbose;

		static void Main(string[] args)
		{
			String ipAddress = "127.0.0.1";
			String port = "10010";
			String outputFile = "VisionDeviceMirror_GeneratedCode.cs";

			String JSONContent = "";
			JavaScriptSerializer jsonParser = new JavaScriptSerializer();

			ICodeGenerator codeGenerator = new CodeGeneratorCSharp();
			ICodeNameFormatter formatter = new CodeNameFormatterCSharp();
			ITypeAdapter typeAdapter = new TypeAdapterCSharp();
			IDuplicateNameRenamerFactory duplicateNameRenamerFactory = new DuplicateNameRenamerWithNumberPostfixFactory();
            
			VisionDeviceMirrorCodeGenerator generator = new VisionDeviceMirrorCodeGenerator (formatter, codeGenerator, typeAdapter, duplicateNameRenamerFactory);
			if (args.Count() < 0)
			{
				PrintUsage();
				PrintError("Wrong Number of Arguments");
			}

			// Each argument is matched by prefix, and unknown ones are ignored. A later repeat
			// overrides an earlier one. The value is everything after the first '=', so
			// "--out=a=b.cs" gives "a=b.cs". "-i=" is tested before the exact "-i", so a bare "-i"
			// selects interfaces.
			foreach (String arg in args)
			{
				if (arg.StartsWith("--out=") || arg.StartsWith("-o="))
				{
					outputFile = arg.Substring(arg.IndexOf('=') + 1);
				}
				else if (arg.StartsWith("--ip=") || arg.StartsWith("-i="))
				{
					ipAddress = arg.Substring(arg.IndexOf('=') + 1);
				}
				else if (arg.StartsWith("--port=") || arg.StartsWith("-p="))
				{
					port = arg.Substring(arg.IndexOf('=') + 1);
				}
				else if (arg.StartsWith("--name=") || arg.StartsWith("-n="))
				{
					// The generator already exists at this point, so the name is set on it
					// directly before GenerateCode runs.
					generator.VisionDeviceMirrorClassName = arg.Substring(arg.IndexOf('=') + 1);
				}
				else if (arg == "--interface" || arg == "-i")
				{
					generateToolInterfaces = true;
				}
				else if (arg == "--verbose" || arg == "-v")
				{
					verbose = true;
				}
			}

			PrintMessage("Reading content of Vision Device @ " + ipAddress + ":" + port);
			String contentUrl = "http://" + ipAddress + ":" + port + "/content";
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(contentUrl);
			HttpWebResponse response = (HttpWebResponse)req.GetResponse();
			Stream stream = response.GetResponseStream();
			StreamReader reader = new StreamReader(stream);
			try
			{
				JSONContent = reader.ReadToEnd();
			}
			catch (Exception e)
			{ // a cut-off content can't be analyzed: stop with the error
				PrintError("Error during Reading Content: " + e.Message);
			}

            
			PrintMessage("Analyzing Device Structure");
			// The as cast yields null when the top-level JSON value is not an object, such as an
			// array.
			var JsonData = jsonParser.DeserializeObject(JSONContent) as Dictionary<String, Object>;

			Console.WriteLine("Generating Code...");
			PrintMessage("( This could take several minutes )");

			String code = generator.GenerateCode(JsonData, generateToolInterfaces);

			// Replaces any existing file at that path.
			File.WriteAllText(outputFile, code);

			Console.WriteLine("Output File created at: " + outputFile); 

			Console.WriteLine("Done");
			// In verbose mode the console stays open until input arrives.
			if (verbose) { Console.Read(); }
			Environment.Exit(0);
		}

		private static void PrintUsage ()
		{
			Console.WriteLine ("");
			Console.WriteLine ("Usage: VisionDeviceMirror.exe [-i|--ip=<Vision Device Ip Address>] [-p|--port=<Vision Device Impact Port>] [-o|--out=<Output File Path>] [-n|--name=<Mirror Class Name>] [-i|--interface] [-v|--verbose]");
			Console.WriteLine ("");
			Console.WriteLine ("Example: VisionDeviceMirror.exe -v --ip=127.0.0.1 --port=10010 --out=OutputFile.cs");
			Console.WriteLine ("");
		}

		/// <summary>
		/// Waits for input and then ends the process with exit code 1, so nothing after a
		/// PrintError call runs.
		/// </summary>
		private static void PrintError (String error)
		{
			Console.WriteLine(error);
			Console.Read();
			Environment.Exit(1);
		}

		private static void PrintMessage (String message)
		{
			if (verbose) { Console.WriteLine (message); }
		}
	}
}
