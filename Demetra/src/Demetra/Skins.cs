/*
 * Finds skins embedded in an assembly as manifest resources whose names end in ".NevronSkin.xml",
 * turns each into a resource-file NSkinResource named by the text before that suffix, then loads
 * each into an NSkin. LoadSkins runs this chain on the "Nevron.UI.WinForm.Skins" assembly.
 */
using Nevron.UI.WinForm.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Demetra
{
    internal static class Skins
    {
        public static bool IsNevronSkin(string path)
        {
            return path.EndsWith(".NevronSkin.xml");
        }

        public static string GetSkinName(string path)
        {
            // The path must contain the suffix, or IndexOf returns -1 and Substring throws;
            // "Office.NevronSkin.xml" yields "Office".
            return path.Substring(0, path.IndexOf(".NevronSkin.xml"));
        }

        private static NSkinResource CreateResource(string assemblyName, string skineName)
        {
            return new NSkinResource() { ResourceType = SkinResourceType.ResourceFile, AssemblyName = assemblyName, SkinName = skineName };
        }

        public static IEnumerable<NSkinResource> GetSkinResources(this System.Reflection.Assembly assembly)
        {
            // The query is lazy, so resource names are read only when the result is enumerated.
            return assembly.GetManifestResourceNames().
            Where(IsNevronSkin).
            Select(o => CreateResource(assembly.FullName, GetSkinName(o)));
        }

        public static IEnumerable<NSkinResource> GetSkinResources(string assemblyString)
        {
            // The assembly is loaded right away, before any enumeration, so a failed load throws
            // here.
            return GetSkinResources(System.AppDomain.CurrentDomain.Load(assemblyString));
        }

        public static IList<NSkin> ToSkins(this IEnumerable<NSkinResource> resources)
        {
            IList<NSkin> skins = new List<NSkin>();
            foreach (var res in resources)
            {
                var skin = new NSkin();
                // Skins that fail to load are skipped, so the list may be shorter than the input,
                // or empty.
                if (skin.Load(res))
                    skins.Add(skin);
            }
            return skins;
        }

        public static IList<NSkin> LoadSkins()
        {
            return GetSkinResources("Nevron.UI.WinForm.Skins").ToSkins();
        }
    }
}
