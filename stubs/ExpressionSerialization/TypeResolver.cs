// Stand-in for the ExpressionSerialization library: own code, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ExpressionSerialization
{
    /// <summary>
    /// Finds the Type for a name written into the XML: in the known types, then the listed
    /// assemblies, then Type.GetType.
    /// </summary>
    public class TypeResolver
    {
        private readonly List<Assembly> assemblies;
        private readonly List<Type> knownTypes;

        public TypeResolver(IEnumerable<Assembly> assemblies, IEnumerable<Type> knownTypes)
        {
            this.assemblies = assemblies.ToList();
            this.knownTypes = knownTypes.ToList();
        }

        public Type GetType(string fullName)
        {
            return knownTypes.FirstOrDefault(t => t.FullName == fullName)
                ?? assemblies.Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null)
                ?? Type.GetType(fullName, true);
        }
    }
}
