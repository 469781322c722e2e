/*
 * Declares one method per kind of code element, each turning a raw name into a formatted one.
 */
namespace VisionDeviceMirror {
    public interface ICodeNameFormatter {
        string VariableNameFrom(string name);
        string MethodNameFrom(string name);
        string ClassNameFrom(string name);
        string StructNameFrom(string name);
        string PropertyNameFrom(string name);
        string NamespaceNameFrom(string name);
    }
}
