// Stand-in for the NativeGallery plug-in (device photo gallery): saves the PNG under <persistentDataPath>/Gallery/<album>/<filename>.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    /// <summary>
    /// The real NativeGallery also has Denied and ShouldAsk, but this stub always returns Granted.
    /// </summary>
    public enum Permission
    {
        Granted
    }

    public delegate void MediaSaveCallback(string error);

    public static Permission SaveImageToGallery(Texture2D image, string album, string filename, MediaSaveCallback callback = null)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery", album);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, filename);
        File.WriteAllBytes(path, image.EncodeToPNG());
        Debug.Log("NativeGallery: saved " + path);
        if (callback != null)
        {
            callback(null);
        }
        return Permission.Granted;
    }
}
