/*
 * Folder helpers of the Common assembly: where it runs from, and resolving the assemblies a block
 * depends on from that folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace VelreFen.QuickStep.Common
{
    public static class Utility
    {
        /// <summary>
        /// Folder the Common assembly runs from.
        /// </summary>
        public static string GetAssemblyDirectory()
        {
            return Path.GetDirectoryName(typeof(Utility).Assembly.Location);
        }

        /// <summary>
        /// AssemblyResolve handler: loads the missing assembly from the Common assembly's folder,
        /// or returns null when no such file is there.
        /// </summary>
        public static Assembly LoadDependentAssembly(object sender, ResolveEventArgs args)
        {
            string file = Path.Combine(GetAssemblyDirectory(), new AssemblyName(args.Name).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFile(file) : null;
        }
    }

    /// <summary>
    /// Block library folders, each ending in a separator so a file name can be appended.
    /// </summary>
    public static class QSPath
    {
        /// <summary>
        /// User blocks live in the UserBlocks folder beside the Common assembly.
        /// </summary>
        public static string GetUserBlockLibraryPath()
        {
            return Path.Combine(Utility.GetAssemblyDirectory(), "UserBlocks") + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The block library is the folder of the Common assembly.
        /// </summary>
        public static string GetBlockLibraryPath()
        {
            return Utility.GetAssemblyDirectory() + Path.DirectorySeparatorChar;
        }
    }
}
