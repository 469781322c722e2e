/*
 * Runs the built program as a separate mono process against a device served by the python script
 * in stubs/, then checks its console output and the C# file it writes. A test opens a Device,
 * which starts the script and reads back the port it reports. It then passes command-line options
 * to Run, which uses a new temporary folder each time, and reads the result with Generated or from
 * the --out path. Job2 also serves a cut-off chunked HTTP reply from a TcpListener inside the test
 * to check the error path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace VisionDeviceMirror.Tests
{
    // Each job as a user runs it: the built exe under mono, reading the stubs/ stand-in device.
    public class JobTests
    {
        /// <summary>
        /// Resolved once, when the class is first used; RuleTests also reads its sample description
        /// through Sample.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly string Sample = Path.Combine(Root, "stubs", "vision_device.json");

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test assembly's folder until one holds stubs/vision_device.py, so
            // the tests work from any build output depth.
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "vision_device.py"))) { dir = dir.Parent; }
            return dir.FullName;
        }

        /// <summary>
        /// Owns the python device process for the span of a using block.
        /// </summary>
        sealed class Device : IDisposable
        {
            readonly Process process;
            public readonly string Port;

            public Device(int port)
            {
                // The script gets the JSON description and the requested port, and runs from Root
                // so both relative paths resolve.
                process = Process.Start(new ProcessStartInfo("python3", "stubs/vision_device.py stubs/vision_device.json " + port)
                {
                    WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true
                });
                // Blocks until the script prints its first line, which is taken as the listening
                // port; it is kept as a string because tests only concatenate it into options.
                Port = process.StandardOutput.ReadLine();
            }

            /// <summary>
            /// WaitForExit after Kill makes sure the process has ended before the test goes on.
            /// </summary>
            public void Dispose() { process.Kill(); process.WaitForExit(); }
        }

        // Runs the program in a fresh folder; returns its output and the folder.
        static string Run(string arguments, out string folder, bool succeeds = true)
        {
            // A unique folder per run means a default-named output file found there can only come
            // from that run.
            folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var exe = typeof(VisionDeviceMirrorCodeGenerator).Assembly.Location;
            // The path is quoted so a space in the assembly location still reaches mono as one
            // argument.
            using (var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            }))
            {
                // Closing stdin at once means any read of input by the program sees end of stream
                // instead of waiting for a user.
                process.StandardInput.Close();
                // Output is read to the end before waiting, so the child cannot block on a full
                // stdout pipe while the test waits for it to exit.
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                // With succeeds false this asserts a non-zero exit code instead.
                Assert.Equal(succeeds, process.ExitCode == 0);
                return output;
            }
        }

        static string Generated(string folder)
        {
            return File.ReadAllText(Path.Combine(folder, "VisionDeviceMirror_GeneratedCode.cs"));
        }

        [Fact]
        public void Job1_NoOptionReadsDefaultDeviceAndWritesDefaultFile()
        {
            string folder;
            // With no options the program must reach the device on port 10010, so this is the one
            // test that fixes the port.
            using (new Device(10010)) { Run("", out folder); }
            var code = Generated(folder);
            // The expected text holds the exact newlines and tabs, so the generator's layout is
            // checked along with the names.
            Assert.Contains("namespace VisionDeviceMirror\n{\n\tpublic class VisionDeviceMirrored\n", code);
            Assert.Contains("public  VisionDeviceMirrored(String ip = \"127.0.0.1\", int port = 5000, int timeout = 5000)", code);
            // _ReadCode_1 shows that a second tool with the same name gets a number postfix.
            foreach (var nested in new[] { "_Camera", "_LabelCheck", "_Inspect", "_Calibrate", "_ReadCode", "_ReadCode_1" })
            {
                Assert.Contains("public class " + nested + "\n", code);
            }
            Assert.Contains("public OperationResult<int> GetGain_Sync()", code);
            // The setter body forwards to _device with a port built from the dotted path of the
            // value.
            Assert.Contains("public OperationResult SetGain_Sync(int newValue)\n\t\t\t\t{\n\t\t\t\t\treturn _device.SetIntegerPortValue_Sync(VisionPort.CreateFromPath(\"Settings.Camera.Gain\"), newValue);", code);
            Assert.Contains("public OperationResult SaveToFileName_Sync(int saveMode, VisionFile file)", code);
        }

        [Fact]
        public void Job2_IpAndPortOptionsReadThatDevice()
        {
            string folder;
            using (var device = new Device(0))
            {
                // Started with port 0, the device must report some other port, so the options
                // below are what lead the program to it.
                Assert.NotEqual("10010", device.Port);
                Run("-i=127.0.0.1 -p=" + device.Port, out folder);
                Assert.Contains("public class _LabelCheck", Generated(folder));
                // the stand-in binds 127.0.0.1 only: another loopback address is refused
                Run("--ip=127.0.0.2 --port=" + device.Port, out folder, false);
            }
            // folder now refers to the refused run, which must not have written a file.
            Assert.False(File.Exists(Path.Combine(folder, "VisionDeviceMirror_GeneratedCode.cs")));
            // a device whose content breaks off: the error is shown and no file is written
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var cutDevice = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    // One read takes the request; its content is not checked.
                    stream.Read(new byte[4096], 0, 4096);
                    // The reply announces a chunked body, sends one five-byte chunk, then a size
                    // line that is not hexadecimal before the connection closes, so the content
                    // can never be read in full.
                    var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n5\r\n{\"nam\r\nzz\r\n");
                    stream.Write(reply, 0, reply.Length);
                }
            });
            // Only the port is given, so the program's default address has to be loopback for this
            // to connect.
            var output = Run("-p=" + ((IPEndPoint)listener.LocalEndpoint).Port, out folder, false);
            // Waiting on the task after Run lets any exception from the listener side surface in
            // the test.
            cutDevice.Wait();
            listener.Stop();
            Assert.Contains("Error during Reading Content: ", output);
            Assert.False(File.Exists(Path.Combine(folder, "VisionDeviceMirror_GeneratedCode.cs")));
        }

        [Fact]
        public void Job3_OutOptionWritesThere()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cs");
            string folder, output;
            using (var device = new Device(0)) { output = Run("--port=" + device.Port + " --out=" + path, out folder); }
            Assert.Contains("Output File created at: " + path, output);
            Assert.Contains("public class VisionDeviceMirrored", File.ReadAllText(path));
            // With --out, nothing is written under the default name in the working folder.
            Assert.False(File.Exists(Path.Combine(folder, "VisionDeviceMirror_GeneratedCode.cs")));
        }

        [Fact]
        public void Job4_NameOptionNamesTheClassAndConstructors()
        {
            string folder;
            using (var device = new Device(0)) { Run("-p=" + device.Port + " \"--name=line 3 camera\"", out folder); }
            var code = Generated(folder);
            Assert.Contains("public class Line3Camera\n", code);
            Assert.Contains("public  Line3Camera(String ip", code);
            Assert.Contains("public  Line3Camera()", code);
            Assert.DoesNotContain("VisionDeviceMirrored", code);
        }

        [Fact]
        public void Job5_InterfaceOptionWritesImplementedToolInterfaces()
        {
            string folder;
            using (var device = new Device(0)) { Run("-p=" + device.Port + " --interface", out folder); }
            var code = Generated(folder);
            // Every interface header must come after this index, so all interfaces follow all
            // classes.
            var lastClass = code.LastIndexOf("public class ");
            foreach (var tool in new[] { "_Calibrate : ICalibrationTool", "_ReadCode : IOcrTool3", "_ReadCode_1 : IOcrTool3", "_FindLabel : IShapeFindTool", "_SortLabels : IPatternSortingTool1" })
            {
                var interfaceName = tool.Substring(tool.IndexOf(": ") + 2);
                var header = "public interface " + interfaceName + "\n";
                // Equal first and last positions mean the header occurs exactly once.
                Assert.Equal(code.IndexOf(header), code.LastIndexOf(header));
                Assert.True(code.IndexOf(header) > lastClass);
                // Interface members are the lines ending in ";" or "{ get; }" within the
                // interface's section.
                var members = RuleTests.Section(code, header).Split('\n').Select(line => line.Trim())
                    .Where(line => line.EndsWith(";") || line.EndsWith("{ get; }")).ToList();
                Assert.NotEmpty(members);
                var toolClass = RuleTests.Section(code, "public class " + tool + "\n");
                // each member of the tool class, and no other, stands in its interface
                var classMembers = toolClass.Split('\n').Select(line => line.Trim())
                    .Where(line => line.StartsWith("public ") && !line.StartsWith("public _") && !line.StartsWith("public class "))
                    .Select(line => line.Substring("public ".Length) + (line.EndsWith(" {") ? " get; }" : ";")).ToList();
                // List equality, so the interface must also keep the class's member order.
                Assert.Equal(members, classMembers);
            }
            // A branch tool still gets its class, but no interface is written for it.
            Assert.Contains("public class _Branch\n", code);
            Assert.DoesNotContain("IBranchTool", code);
        }

        [Fact]
        public void Job6_VerboseOptionPrintsProgress()
        {
            string folder, verbose, quiet;
            using (var device = new Device(0))
            {
                verbose = Run("--verbose -p=" + device.Port, out folder);
                Assert.Contains("Reading content of Vision Device @ 127.0.0.1:" + device.Port, verbose);
                // The same device serves the quiet run, so only the option differs between the two
                // outputs.
                quiet = Run("-p=" + device.Port, out folder);
            }
            Assert.Contains("Analyzing Device Structure", verbose);
            Assert.DoesNotContain("Reading content", quiet);
            Assert.DoesNotContain("Analyzing Device Structure", quiet);
        }
    }
}
