/*
 * Delegate types: a parameterless object factory and a call bound to a target with variable
 * arguments.
 */
namespace Newtonsoft.Json.Utilities
{
#pragma warning disable 1591
    public delegate object D1();
#pragma warning restore 1591

    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
