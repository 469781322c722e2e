/*
 * Declares one call that maps an input name to a possibly renamed string.
 */
namespace VisionDeviceMirror {
    public interface IDuplicateNameRenamer {
        string RenameIfNeeded(string name);
    }
}
