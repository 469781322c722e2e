/*
 * Declares a factory whose Create call returns an IDuplicateNameRenamer for callers to use.
 */
namespace VisionDeviceMirror {
    public interface IDuplicateNameRenamerFactory {
        IDuplicateNameRenamer Create();
    }
}
