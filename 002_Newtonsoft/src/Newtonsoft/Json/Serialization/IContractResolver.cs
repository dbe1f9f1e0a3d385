using System;

namespace Newtonsoft.Json.Serialization
{
    /// <summary>
    /// Resolves a contract for a given type.
    /// </summary>
    public interface IContractResolver
    {
        /// <summary>
        /// Resolves the contract for a given type.
        /// </summary>
        /// <param name="type">The type to resolve a contract for.</param>
        /// <returns>The contract for the given type.</returns>
        JsonContract ResolveContract(Type type);
    }
}
