/*
 * Gives the assembly that holds this class, and lists the types that a given assembly defines.
 */
using System;
using System.Reflection;

namespace Pelsara.Framework.Utilities
{
    public static class ReflectionUtility
    {
        /// <summary>
        /// The assembly holding the game's scripts.
        /// </summary>
        public static Assembly GetRuntimeAssembly()
        {
            return typeof(ReflectionUtility).Assembly;
        }

        public static Type[] GetTypesInAssembly(Assembly assembly)
        {
            // A null assembly throws here, since the call is made on it directly.
            return assembly.GetTypes();
        }
    }
}
