/*
 * Loads a plug-in assembly from the folder given by Utility.GetAssemblyDirectory and creates one
 * instance of the first type assignable to T, caching it per T.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VelreFen.QuickStep.Common.Instance
{
    internal class Provider<T>
    {
        private static T Instance { get; set; }

        internal static T Create(string assemblyFile)
        {
            // Once an instance is cached, assemblyFile is ignored; a failed lookup caches nothing,
            // so the next call loads the assembly again.
            if (Instance != null)
            {
                return Instance;
            }

            var type = Assembly.LoadFile(Path.Combine(Utility.GetAssemblyDirectory(), assemblyFile))
                .GetTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t));

            // if type was not found, return null.
            if (type == null)
            {
                return default;
            }

            Instance = (T)Activator.CreateInstance(type);

            return Instance;
        }
    }
}
