/*
 * Declares a contract for producing source code as text. Namespaces, comments, classes,
 * interfaces, structs, methods and computed properties each have an opening call and a matching
 * close call. Variables, plain properties and the three interface-member calls have no close call.
 * Raw write helpers, Clear and GetCode complete the set.
 */
namespace VisionDeviceMirror {
    using System.Collections.Generic;

    public interface ICodeGenerator {
        void CreateVariable(string name, string type, string value);
        void CreateNamespace(string name);
        void CloseNamespace();

        void CreateComment();
        void CloseComment();
        void WriteDescription(string description);

        void CreateClass(Accessibility accessibility, string name);
        void CloseClass();

        void CreateInterface(Accessibility accessibility, string name);
        void CloseInterface();

        void CreateStruct(Accessibility accessibility, string name);
        void CloseStruct();

        /// <summary>
        /// Parameters arrive as a string-to-string dictionary, whose keys are unique, so two
        /// parameters with the same key cannot both be passed.
        /// </summary>
        void CreateMethod(Accessibility accessibility, string name, Dictionary<string, string> parameters, string returnType);
        void CloseMethod();

        void CreateProperty(Accessibility accessibility, string name, string type);
        /// <summary>
        /// Unlike CreateProperty, this call is paired with CloseComputedProperty.
        /// </summary>
        void CreateComputedProperty(Accessibility accessibility, string name, string type);
        void CloseComputedProperty();

        /// <summary>
        /// Unlike CreateMethod, this takes no Accessibility and has no close call.
        /// </summary>
        void CreateMethodInterface(string name, Dictionary<string, string> parameters, string returnType);
        void CreatePropertyInterface(string name, string type);
        void CreateComputedPropertyInterface(string name, string type);

        void NewLine(int times);
        void WriteWithoutIndentation(string value);
        void Write(string value);
        void WriteLine(string value);
        void WriteIndented(string value);
        void WriteIndentedLine(string value);
        void Clear();

        string GetCode();
    }
}
