/*
 * Declares one method that turns a VisionSDK VisionPortType value into a string.
 */
namespace VisionDeviceMirror {
    using VisionSDK;

    public interface ITypeAdapter {
        string Adapt(VisionPortType type);
    }
}
