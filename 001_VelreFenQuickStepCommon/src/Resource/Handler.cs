/*
 * Copies each resource embedded in an assembly whose name contains ".ResourceFiles." into a
 * per-block dist folder on disk, one file per resource, and overwrites files that already exist.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using VelreFen.QuickStep.Abstraction.Runtime;

namespace VelreFen.QuickStep.Common.Resource
{
	public class Handler
	{
		public static void Copy(IBlockDefinitionBase block, Assembly assembly, string to)
		{
			var resources = assembly.GetManifestResourceNames().Where(p => p.Contains(".ResourceFiles.")).ToList();

			foreach (var resource in resources)
			{
				var name = Path.GetFileName(resource);
                // Example: with block type Foo, resource Foo.ResourceFiles.assets.logo.png is
                // written to to/QuickStep/blockId/dist/assets/logo.png, with the platform's
                // separators; every "assets." in the name is removed.
                var folder = string.Join(Path.DirectorySeparatorChar.ToString(), to, "QuickStep", block.GetBlockId(), "dist", "");
                if (name.Contains("assets."))
                {
					name = name.Replace("assets.", string.Empty);
                    folder += "assets" + Path.DirectorySeparatorChar;
                }

                // The folder path ends in a separator, so Directory is the folder itself, and
                // Create makes every missing level.
                new FileInfo(folder).Directory.Create();
                using (var file = File.Create(folder + name.Replace(block.GetBlockTypeName() + ".ResourceFiles.", string.Empty)))
				{
					CopyEmbededResource(assembly, resource, file);
				}
			}
		}

        private static void CopyEmbededResource(Assembly assembly, string name, Stream destination)
        {
            if (string.IsNullOrEmpty(name))
                throw new System.ArgumentNullException("name");
            using (Stream source = assembly.GetManifestResourceStream(name))
            {
                // A missing stream leaves the just-created file empty.
                if (source == null) return;
                source.CopyTo(destination);
            }
        }
    }
}
