using UnityEngine;
using System.IO;

public static class Tools {
    /// <summary>
    /// Reads name.extension from the StreamingAssets folder.
    /// </summary>
    public static string LoadAsText(string name, string extension) {
        return File.ReadAllText(Path.Combine(Application.streamingAssetsPath, name + "." + extension));
    }
}
