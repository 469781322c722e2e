/*
 * Calls the code generator classes directly in this process, not through the exe. The tests cover
 * name formatting, duplicate renaming, port methods by direction and type, tool-specific calls,
 * reuse of one generator, and CodeGeneratorCSharp's indentation. Descriptions come from the same
 * JSON sample as JobTests, parsed into nested dictionaries and object arrays. Some tests replace
 * the first task's tools before generating. Section is shared with JobTests to cut one class or
 * interface out of the generated text.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using Xunit;

namespace VisionDeviceMirror.Tests
{
    // The rules under the jobs, through the classes that Program joins.
    public class RuleTests
    {
        // The text from header to the next class or interface header.
        public static string Section(string code, string header)
        {
            var start = code.IndexOf(header);
            Assert.True(start >= 0, header);
            // The search starts after the header, so the header's own "public class " is not found
            // again; a missing header yields -1, which the loop below skips, and code.Length is
            // the fallback end.
            var ends = new[] { code.IndexOf("public class ", start + header.Length), code.IndexOf("public interface ", start + header.Length), code.Length };
            var end = code.Length;
            // Example: header at 100, next class header at 300, no later interface: end is 300 and
            // the section spans characters 100 to 299.
            foreach (var index in ends) { if (index >= 0 && index < end) { end = index; } }
            return code.Substring(start, end - start);
        }

        static Dictionary<string, object> Sample()
        {
            // JavaScriptSerializer gives Dictionary<string, object> for JSON objects and object[]
            // for arrays, hence the casts here and in FirstTask.
            return new JavaScriptSerializer().DeserializeObject(File.ReadAllText(JobTests.Sample)) as Dictionary<string, object>;
        }

        static Dictionary<string, object> FirstTask(Dictionary<string, object> description)
        {
            // Edits made through the returned dictionary change the description that is passed to
            // the generator afterwards.
            var program = (description["visionPrograms"] as object[])[0] as Dictionary<string, object>;
            return (program["tasks"] as object[])[0] as Dictionary<string, object>;
        }

        static VisionDeviceMirrorCodeGenerator Generator()
        {
            // A new generator each time, so no state is carried between tests.
            return new VisionDeviceMirrorCodeGenerator(new CodeNameFormatterCSharp(), new CodeGeneratorCSharp(),
                new TypeAdapterCSharp(), new DuplicateNameRenamerWithNumberPostfixFactory());
        }

        static string Generate(Dictionary<string, object> description)
        {
            return Generator().GenerateCode(description);
        }

        [Fact]
        public void CodeNameFormatterMakesCSharpNames()
        {
            var formatter = new CodeNameFormatterCSharp();
            Assert.Equal("ExposureTime", formatter.ClassNameFrom("exposure time"));
            // Punctuation and brackets are dropped; a leading digit gets an underscore, and
            // variable names start lower case.
            Assert.Equal("ExposureMs", formatter.MethodNameFrom("Exposure (ms)!"));
            Assert.Equal("_3dView", formatter.PropertyNameFrom("3d view"));
            Assert.Equal("exposureTime", formatter.VariableNameFrom("Exposure Time"));
            // An empty input, or one with no usable characters such as "#", gives an empty name.
            Assert.Equal("", formatter.ClassNameFrom(""));
            Assert.Equal("", formatter.VariableNameFrom("#"));
        }

        [Fact]
        public void DuplicateNameRenamerNumbersRepeatedNames()
        {
            var factory = new DuplicateNameRenamerWithNumberPostfixFactory();
            // Each renamer counts names on its own: first use unchanged, later uses get _1, _2,
            // and a new renamer starts again from zero.
            var renamer = factory.Create();
            Assert.Equal("Tool", renamer.RenameIfNeeded("Tool"));
            Assert.Equal("Other", renamer.RenameIfNeeded("Other"));
            Assert.Equal("Tool_1", renamer.RenameIfNeeded("Tool"));
            Assert.Equal("Tool_2", renamer.RenameIfNeeded("Tool"));
            Assert.Equal("Tool", factory.Create().RenameIfNeeded("Tool"));
        }

        [Fact]
        public void PortMethodsFollowDirectionAndType()
        {
            var code = Generate(Sample());
            // out-port of a settable type (kBoolean): getter only
            Assert.Contains("public OperationResult<Boolean> GetPassed_Sync()", code);
            Assert.DoesNotContain("SetPassed", code);
            // kImage in-port: getter only
            Assert.Contains("public OperationResult<VisionImage> GetImage_Sync()", code);
            Assert.Contains("public void GetImage(Action<OperationResult<VisionImage>> completionHandler)", code);
            Assert.DoesNotContain("SetImage", code);
            // kDateAndTime: path property, neither getter nor setter
            Assert.Contains("public VisionPortPath StampPort {", code);
            Assert.DoesNotContain("GetStamp", code);
            Assert.DoesNotContain("SetStamp", code);
            Assert.DoesNotContain("GetClock", code);
            // kShapeFindModelList in-port: getter only, as kShapeFindModel
            Assert.Contains("public OperationResult<VisionPatternModelList> GetModels_Sync()", code);
            Assert.DoesNotContain("SetModels", code);
            // kOCRTrainingSet has no adapted type: path property only
            Assert.Contains("public VisionPortPath TrainingSetPort {", code);
            Assert.DoesNotContain("TrainingSet_Sync", code);
            // A type with no adapted C# type must never produce an empty generic argument.
            Assert.DoesNotContain("OperationResult<>", code);
            // kReal: Double through RealPortValue
            Assert.Contains("public OperationResult<Double> GetExposureTime_Sync()\n\t\t\t\t{\n\t\t\t\t\treturn _device.GetRealPortValue_Sync(", code);
            Assert.Contains("public void SetExposureTime(Double newValue, Action<OperationResult> completionHandler)\n\t\t\t\t{\n\t\t\t\t\t_device.SetRealPortValue(", code);
        }

        [Fact]
        public void EachGenerationFollowsItsOwnDescriptionAndInstanceName()
        {
            var generator = Generator();
            generator.VisionDeviceInstanceName = "Camera";
            // The second argument turns on the interface output, which is what Job5's --interface
            // option checks in the written file.
            var first = generator.GenerateCode(Sample(), true);
            Assert.Contains("public interface IOcrTool3\n", first);
            var description = Sample();
            // With no tools in the first task, no interface is written at all.
            FirstTask(description)["tools"] = new object[0];
            var code = generator.GenerateCode(description, true);
            Assert.DoesNotContain("public interface ", code);
            // The instance name set above appears as the receiver in the setup code, in place of
            // "Device".
            Assert.Contains("\tCamera.SetupConnection(", code);
            Assert.DoesNotContain("\tDevice.", code);
            // Regenerating from the unchanged sample gives identical text, so the edited run in
            // between left no trace, for example in renamer counters.
            Assert.Equal(first, generator.GenerateCode(Sample(), true));
        }

        [Fact]
        public void ToolTypesGetOnlyTheirOwnCalls()
        {
            // Maps each tool type to the calls that only it should get; a branch tool gets none.
            var calls = new Dictionary<string, string[]>
            {
                { "OcrTool3", new[] { "CallSelectGoldenChar", "CallSaveFontLibrary", "CallRename", "CallLoadFontLibrary" } },
                { "HogOcrTool", new[] { "CallAutoSegment", "CallReorderTrainCharBox" } },
                { "CalibrationTool", new[] { "CallCalibrate", "CallSaveCalibration", "CallLoadCalibration", "CallFindCalibrationPoints" } },
                { "PatternSortingTool1", new[] { "CallLoadDataSynch", "CallRetrainSynch" } },
                { "ShapeFindTool", new[] { "CallPushToTrainingImagePort", "CallSaveReferenceImage", "CallRestoreModelParameters", "CallRetrainFromContours" } },
                { "BranchTool", new string[0] }
            };
            var description = Sample();
            var tools = new List<object>();
            foreach (var toolType in calls.Keys)
            {
                // Minimal tools with no ports, named after their type, so each class is "_" plus
                // the type and its port path is "P.T." plus the type.
                tools.Add(new Dictionary<string, object> { { "name", toolType }, { "portPath", "P.T." + toolType }, { "toolType", toolType }, { "inPorts", new object[0] }, { "outPorts", new object[0] } });
            }
            FirstTask(description)["tools"] = tools.ToArray();
            var code = Generate(description);
            foreach (var toolType in calls.Keys)
            {
                var toolClass = Section(code, "public class _" + toolType + "\n");
                // Every tool class gets the plain run call, whatever its type.
                Assert.Contains("return _device.CallRunOnTool_Sync(VisionPort.CreateFromPath(\"P.T." + toolType + "\"));", toolClass);
                foreach (var owner in calls)
                {
                    foreach (var call in owner.Value)
                    {
                        var expected = "public void " + call + "(Action<OperationResult> completionHandler)\n\t\t\t\t\t{\n\t\t\t\t\t\t_device." + call + "OnTool(VisionPort.CreateFromPath(\"P.T." + toolType + "\"), completionHandler);";
                        // Both the async and the _Sync form of a call must be present in the class
                        // of its own type and absent from all others, e.g. CallCalibrate in
                        // _CalibrationTool but not in _OcrTool3.
                        Assert.Equal(owner.Key == toolType, toolClass.Contains(expected));
                        Assert.Equal(owner.Key == toolType, toolClass.Contains("public OperationResult " + call + "_Sync()"));
                    }
                }
            }
        }

        [Fact]
        public void CodeGeneratorIndentsEachOpenLevel()
        {
            var generator = new CodeGeneratorCSharp();
            // Each open adds one tab level for the lines after it, and each close removes one.
            generator.CreateNamespace("N");
            generator.CreateClass(Accessibility.Public, "C");
            generator.CreateMethod(Accessibility.Private, "M", new Dictionary<string, string> { { "a", "int" }, { "b", "String" } }, "void");
            generator.WriteIndentedLine("x();");
            generator.CloseMethod();
            generator.CloseClass();
            generator.WriteIndentedLine("y();");
            generator.CloseNamespace();
            // y() sits one tab in because the class has been closed but the namespace is still
            // open.
            Assert.Equal("namespace N\n{\n\tpublic class C\n\t{\n\t\tprivate void M(int a, String b)\n\t\t{\n\t\t\tx();\n\t\t}\n\t}\n\ty();\n}\n", generator.GetCode());

            generator.CreateClass(Accessibility.Public, "D");
            // Clear drops both the text and the open level, so z() is written with no indent.
            generator.Clear();
            Assert.Equal("", generator.GetCode());
            generator.WriteIndentedLine("z();");
            Assert.Equal("z();\n", generator.GetCode());

            // Custom joins the given modifiers into one prefix, here "public static".
            generator.CreateInterface(Accessibility.Custom("public", Accessibility.Static), "I");
            Assert.Equal("z();\npublic static interface I\n{\n", generator.GetCode());
            // Converted to a string, an accessibility value gives its C# keyword.
            Assert.Equal("protected", "" + Accessibility.Protected);
        }
    }
}
