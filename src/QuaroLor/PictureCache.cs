/*
 * Stores banner images and videos as files under a "banners" folder in Unity's temporary cache
 * path, and reports whether a given file name is present there. Init must run before the first
 * write, since it creates the folder; it also deletes files created more than 14 days ago. Each
 * public method resolves names through GetFilePath and turns exceptions into logged warnings, so a
 * failed write leaves no file and a failed lookup returns null.
 */
using System;
using System.IO;
using UnityEngine;

namespace QuaroLor
{
    internal static class PictureCache
    {
        private static readonly string CacheFolder;

        static PictureCache()
        {
            CacheFolder = Path.Combine(Application.temporaryCachePath, "banners");
        }

        public static void Init()
        {
            if (!Directory.Exists(CacheFolder))
            {
                Directory.CreateDirectory(CacheFolder);
            }
            ClearOldBanners();
        }

        public static void PutVideoWithFilename(string filename, byte[] videoBytes)
        {
            Debug.Log("[Banner] Put video \"" + filename + "\" to cache");
            try
            {
                var path = GetFilePath(filename);
                Debug.Log("[Banner] Saving to file \"" + path + "\"");
                File.WriteAllBytes(path, videoBytes);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[Banner] Can't put video \"" + filename + "\" to cache: " + e);
            }
        }

        public static void PutTextureWithFilename(string filename, Texture2D texture)
        {
            Debug.Log("[Banner] Put image \"" + filename + "\" to cache");
            try
            {
                var path = GetFilePath(filename);
                Debug.Log("[Banner] Saving to file \"" + path + "\"");
                // EncodeToPNG needs a readable texture; if it throws, the exception is caught and
                // the image is not cached.
                var bytes = texture.EncodeToPNG();
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[Banner] Can't put image \"" + filename + "\" to cache: " + e);
            }
        }

        /// <summary>
        /// Returns the full cache path only when the file exists; null covers both a missing file
        /// and a rejected or invalid name.
        /// </summary>
        public static string GetPathByFilename(string filename)
        {
            try
            {
                var path = GetFilePath(filename);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("[Banner] Can't find file \"" + filename + "\" in cache: " + e);
            }
            return null;
        }

        private static string GetFilePath(string filename)
        {
            var path = Path.Combine(CacheFolder, filename);
            // Trailing separators are trimmed so the prefix test below matches whether or not the
            // folder path ends in one.
            var folderFull = Path.GetFullPath(CacheFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var pathFull = Path.GetFullPath(path);
            // Rejects any name whose resolved path leaves the cache folder, such as "../other.png"
            // or an absolute path elsewhere.
            if (pathFull != folderFull && !pathFull.StartsWith(folderFull + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new ArgumentException("File \"" + filename + "\" is outside of cache folder");
            }
            // On paths with a drive letter, forward slashes are converted to backslashes.
            if (Path.IsPathRooted(path) && Path.GetPathRoot(path).Contains(":"))
            {
                path = path.Replace('/', '\\');
            }
            return path;
        }

        private static void ClearOldBanners()
        {
            if (!Directory.Exists(CacheFolder))
                return;
            string[] filePaths = Directory.GetFiles(CacheFolder);
            foreach (string filePath in filePaths)
            {
                // Age is measured from the file's creation time; for example, a file created 15
                // days ago is deleted on the next Init.
                if ((DateTime.Now - File.GetCreationTime(filePath)) > TimeSpan.FromDays(14))
                {
                    Debug.Log("Deleting old file " + filePath);
                    File.Delete(filePath);
                }
            }
        }
    }
}
