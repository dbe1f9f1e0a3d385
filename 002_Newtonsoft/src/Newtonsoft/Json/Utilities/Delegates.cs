namespace Newtonsoft.Json.Utilities
{
    /// <summary>
    /// It takes no parameters and returns T directly, so call sites need no cast. ObjectConstructor
    /// returns object whatever its T is.
    /// </summary>
    internal delegate T Creator<T>();
}

namespace Newtonsoft.Json.Serialization
{
    /// <summary>
    /// Represents a method that constructs an object.
    /// </summary>
    /// <typeparam name="T">The object type to create.</typeparam>
    public delegate object ObjectConstructor<T>(params object[] args);

    /// <summary>
    /// Get and set values for a member.
    /// </summary>
    public interface IValueProvider
    {
        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="target">The target to set the value on.</param>
        /// <param name="value">The value to set on the target.</param>
        void SetValue(object target, object value);
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="target">The target to get the value from.</param>
        /// <returns>The value.</returns>
        object GetValue(object target);
    }
}
