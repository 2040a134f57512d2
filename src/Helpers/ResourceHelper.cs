/*
 * Opens embedded resources by turning a slash path into a manifest name prefixed with the assembly
 * name, or opens Avalonia assets by URI.
 */
using Avalonia.Platform;
using System;
using System.IO;

namespace CalneMex.Helpers;
public static class ResourceHelper
{
    public static Stream GetResourceStream(string resourcePath)
    {
        var platformPath = resourcePath.Replace("/", ".");
        var assembly = System.Reflection.Assembly.GetExecutingAssembly();
        var assemblyName = assembly.GetName().Name;
        assemblyName = assemblyName.Replace(" ", "_");

        // For example, assembly "My App" and path "Assets/a.png" give "My_App.Assets.a.png".
        var resourceName = $@"{assemblyName}.{platformPath}";

        return assembly.GetManifestResourceStream(resourceName);
    }

    public static Stream GetAssetStream(string uri)
    {
        return AssetLoader.Open(new Uri(uri));
    }

}
