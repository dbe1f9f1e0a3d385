/*
 * Two-value enum telling base-class objects from subclass objects in the JSON examples.
 */
namespace DustinHorne.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass,
        SubClass,
    }
}
