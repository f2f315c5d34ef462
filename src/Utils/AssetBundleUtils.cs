using System.IO;
using UnityEngine;


namespace NicheTweaks.Utils;


internal static class AssetBundleUtils {
  /// Loads a Unity asset from a bundle stored next to the plugin assembly.
  internal static bool TryLoadAsset<T>(string bundleFileName, string assetPath, out T asset, out string bundlePath) where T : Object {
    // The bundle file is resolved next to this plugin's assembly.
    string pluginPath = Path.GetDirectoryName(typeof(Plugin).Assembly.Location) ?? string.Empty;
    bundlePath = Path.Combine(pluginPath, bundleFileName);
    var bundle = AssetBundle.LoadFromFile(bundlePath);
    if (bundle == null) {
      asset = null!;
      return false;
    }
    asset = bundle.LoadAsset<T>(assetPath);
    // Unload(false) frees the bundle but keeps the loaded asset, so the returned object stays
    // usable after the bundle is gone.
    bundle.Unload(false);
    return asset != null;
  }
}
