/*
 * Keeps a local copy of the web market's files in step with a JSON manifest on a server, which
 * maps file names to integer versions, and exposes the local index page as a file URI. Init picks
 * the language folder and runs TryToUpdateResources, which stages changed or missing files under a
 * ".downloading" name and moves them into place and saves the new manifest only if all of them
 * arrived. If a non-English manifest cannot be fetched and none was saved before, Init repeats the
 * update for English. Finally TryToSynchronizeFilesWithLocalManifest prunes unlisted files, picks
 * the index page and sets Inited.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DRARITEC.Market
{
    public class Manifest : MonoBehaviour
    {
        private const string _pluginFolderName = "MarketV3";
        /// <summary>
        /// Appended to a file name for its staged download; unless the manifest lists such a name,
        /// the sync step deletes any staged copy left behind.
        /// </summary>
        private const string _stagingAreaSuffix = ".downloading";

        private string _manifestFileName;
        private string _serverResourcesFolder;
        private string _saveFolder;
        private string _indexHTML;

        /// <summary>
        /// Written by the download steps; Init reads it only to tell whether the manifest fetch
        /// failed.
        /// </summary>
        private UpdateStatus _updateStatus;
        
        /// <summary>
        /// True only after the sync step found a non-empty local manifest whose every listed file
        /// is on disk; MarketController refuses to show the market until then.
        /// </summary>
        public bool Inited { get; private set; }

        /// <summary>
        /// Converts the save-folder path of the index page into a file-scheme URI for the web view;
        /// it relies on _indexHTML having been set by the sync step.
        /// </summary>
        public string MarketURL 
        {
            get
            {
                var path = new Uri(getAbsolutePathToFile(_indexHTML)).AbsoluteUri;
                return path;
            }
        }

        public IEnumerator Init()
        {
            string manifestURL = UrlBuilder.CreateManifestURL();
            // Directory.GetParent treats the URL as a path, so this yields its last folder
            // segment, the language name such as "English", which also names the local save
            // folder.
            string resourcesFolderName = Directory.GetParent(manifestURL).Name;
            _manifestFileName = Path.GetFileName(manifestURL);
            
            _saveFolder = Application.persistentDataPath + "/" + _pluginFolderName + "/" + resourcesFolderName;
            // The URL with the manifest's file name cut off; every resource URL is built relative
            // to it.
            _serverResourcesFolder = GetParentUriString(new Uri(manifestURL));
            
            CreateDirectoryIfNeeded(_saveFolder);

            yield return StartCoroutine(TryToUpdateResources(manifestURL));
            if(_updateStatus == UpdateStatus.DownloadManifestFailed)
            {
                // Switches to English only when the localized manifest could not be fetched, the
                // language is not already English, and no localized manifest was saved earlier, so
                // an older local copy is preferred over a language change.
                if(UrlBuilder.Language != SystemLanguage.English.ToString() && !ManifestExists())
                {
                    // Every path field is rebuilt for the English folder, so the sync step and
                    // MarketURL then work on the English files.
                    manifestURL = UrlBuilder.CreateManifestURL(SystemLanguage.English.ToString());
                    resourcesFolderName = Directory.GetParent(manifestURL).Name;
                    _manifestFileName = Path.GetFileName(manifestURL);

                    _saveFolder = Application.persistentDataPath + "/" + _pluginFolderName + "/" + resourcesFolderName;
                    _serverResourcesFolder = GetParentUriString(new Uri(manifestURL));

                    CreateDirectoryIfNeeded(_saveFolder);

                    yield return StartCoroutine(TryToUpdateResources(manifestURL));
                }
            }
            // Runs whether or not the update succeeded, so an offline start still uses what an
            // earlier run saved.
            TryToSynchronizeFilesWithLocalManifest();

            Debug.Log("[Market] successfully inited: " + Inited);
            Debug.Log("[Market] local resources folder: " + _saveFolder);
        }

        private void TryToSynchronizeFilesWithLocalManifest()
        {
            string[] files = new DirectoryInfo(_saveFolder)
                .GetFiles()
                .Select(o => o.Name)
                .ToArray();

            string[] oldResources = DeserializeLocalManifestToDictionary()
                .Keys
                .ToArray();

            foreach(string file in files)
            {                
                // The first file whose name contains ".html" becomes the index page; it is picked
                // from disk before pruning.
                if(file.Contains(".html"))
                {                    
                    _indexHTML = file;
                    break;                    
                }
            }

            // Files on disk that the local manifest does not list are deleted, except the manifest
            // file itself.
            string[] notNecessaryFiles = files.Except(oldResources).ToArray();
            string[] resourcesNotExisting = oldResources.Except(files).ToArray();

            foreach(string resource in notNecessaryFiles)
                if (resource != _manifestFileName) DeleteIfExist(resource);

            // Example: a manifest listing a.html and b.js with only a.html on disk gives false
            // because b.js is missing; an empty or absent manifest always gives false.
            Inited = oldResources.Count() == 0 ? false : resourcesNotExisting.Count() == 0;
        }
                
        private IEnumerator TryToUpdateResources(string manifestURL)
        {
            Debug.Log("[Market] Connecting to market server");

            WWW manifestWww = new WWW(manifestURL);
            yield return manifestWww;

            // A failed manifest fetch leaves every local file and the saved manifest as they were.
            if(!string.IsNullOrEmpty(manifestWww.error))
            {
                Debug.LogError(string.Format("[Market] Manifest {0} not found", manifestURL));

                _updateStatus = UpdateStatus.DownloadManifestFailed;
                yield break;
            }

            string actualManifestJson = manifestWww.text;

            Debug.Log("[Market] Manifest downloaded: " + actualManifestJson);

            IEnumerable<string> resourcesNeedToDownload = GetResourcesNeedToDownload(actualManifestJson);
            // Downloads run one after another; a failed one writes no staged file.
            foreach(string resource in resourcesNeedToDownload)            
                yield return StartCoroutine(DownloadInStagingArea(resource));            

            var downloadedResources = new DirectoryInfo(_saveFolder)
                .GetFiles()
                .Where(o => o.Name.Contains(_stagingAreaSuffix))
                .Select(o => o.Name)
                .ToArray();

            // Staged files are counted after all downloads, so one missing staged file makes the
            // counts differ and marks the update incomplete.
            bool everythingIsDownloaded = 
                downloadedResources.Count() == resourcesNeedToDownload.Count();

            // The swap and the manifest save happen together only on a full set, so the saved
            // manifest never names versions that were only partly installed; with nothing to
            // download both counts are 0 and the remote manifest is still saved.
            if(everythingIsDownloaded)
            {
                foreach(string resource in resourcesNeedToDownload)
                    ReplaceWithFileFromStagingArea(resource);

                SaveNewManifest(actualManifestJson);
                _updateStatus = UpdateStatus.Success;
            }
            else
            {
                // The staged copies are discarded while the old files and manifest stay, so the
                // next Init computes the same download list again.
                foreach(string resource in downloadedResources)
                    DeleteIfExist(resource);
            }

            Debug.Log("[Market] Update is successfully completed: " + everythingIsDownloaded);
        }

        private void ReplaceWithFileFromStagingArea(string resource)
        {
            // File.Move throws when the destination exists, so the old copy is removed first.
            DeleteIfExist(resource);

            string absoluteResourcePath = getAbsolutePathToFile(resource);
            File.Move(absoluteResourcePath + _stagingAreaSuffix, absoluteResourcePath);

            Debug.Log("[Market] Resource " + resource + " replaced");
        }

        
        private bool ManifestExists()
        {
            string absoluteManifestPath = getAbsolutePathToFile(_manifestFileName);
            return File.Exists(absoluteManifestPath);
        }

        /// <summary>
        /// Returns an empty dictionary when no manifest has been saved, which makes every remote
        /// entry count as new.
        /// </summary>
        private Dictionary<string, int> DeserializeLocalManifestToDictionary()
        {
            var oldResources = new Dictionary<string, int>();

            string absoluteManifestPath = getAbsolutePathToFile(_manifestFileName);
            if(File.Exists(absoluteManifestPath))
            {
                string localManifest = File.ReadAllText(absoluteManifestPath);
                oldResources = JsonConvert.DeserializeObject<Dictionary<string, int>>(localManifest);
            }

            return oldResources;
        }

        private IEnumerator DownloadInStagingArea(string resource)
        {
            string resourceUrl = getResourceURL(resource);
            WWW resourceWww = new WWW(resourceUrl);

            yield return resourceWww;

            if(!string.IsNullOrEmpty(resourceWww.error))
            {
                Debug.LogError(string.Format("[Market] Resource {0} not found", resourceUrl));

                _updateStatus = UpdateStatus.DownloadResourcesFailed;
                yield break;
            }
            
            string localPath = getAbsolutePathToFile(resource) + _stagingAreaSuffix;
            File.WriteAllBytes(localPath, resourceWww.bytes);

            Debug.Log("[Market] Resource " + localPath + " downloaded to staging area");
        }

        private void DeleteIfExist(string resource)
        {
            string absoluteResourcePath = getAbsolutePathToFile(resource);
            if(File.Exists(absoluteResourcePath))
            {
                File.Delete(absoluteResourcePath);
            }

            // Logged whether or not a file was there.
            Debug.Log("[Market] Old resource " + absoluteResourcePath + " deleted");
        }

        /// <summary>
        /// Union of files missing from disk and files new or newer than in the local manifest.
        /// Example: remote {a:2, b:1, c:1}, local {a:1, b:1}, disk holding only a gives b and c as
        /// missing and a as newer.
        /// </summary>
        private IEnumerable<string> GetResourcesNeedToDownload(string actualJsonManifest)
        {
            var actualManifestResources = JsonConvert
                .DeserializeObject<Dictionary<string, int>>(actualJsonManifest);

            var oldResources = DeserializeLocalManifestToDictionary();

            var resourcesForUpdate = GetResourcesNeedToUpdate(actualManifestResources, oldResources);

            var downloadedResources = new DirectoryInfo(_saveFolder)
                .GetFiles()
                .Select(o => o.Name)
                .ToArray();
            
            var lostedOrDamagedResources = actualManifestResources.Keys
                .ToArray()
                .Except(downloadedResources)
                .ToArray();

            return lostedOrDamagedResources.Union(resourcesForUpdate).ToArray();
        }

        /// <summary>
        /// Only a strictly higher remote version triggers an update; equal or lower versions are
        /// kept, and names dropped from the remote manifest are not handled here.
        /// </summary>
        private IEnumerable<string> GetResourcesNeedToUpdate(Dictionary<string, int> actualResources, Dictionary<string, int> oldResources)
        {
            var resourcesForUpdate = actualResources
                .Where(kv => oldResources.ContainsKey(kv.Key))
                .Where(kv => oldResources[kv.Key] < kv.Value)
                .Select(kv => kv.Key)
                .ToArray();

            var resourcesForDownloading = actualResources
                .Keys
                .ToArray()
                .Except(oldResources.Keys.ToArray())
                .ToArray();

            return resourcesForUpdate.Union(resourcesForDownloading).ToArray();
        }

        private void SaveNewManifest(string actualJsonManifest)
        {
            string absoluteManifestPath = getAbsolutePathToFile(_manifestFileName);
            File.WriteAllText(absoluteManifestPath, actualJsonManifest);            
        }

        private void CreateDirectoryIfNeeded(string directoryName)
        {
            if(!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        private string getAbsolutePathToFile(string fileName)
        {
            return _saveFolder + "/" + fileName;
        }

        private string getResourceURL(string resource)
        {
            return _serverResourcesFolder + "/" + resource;
        }

        private string GetParentUriString(Uri uri)
        {
            // Removes the text of the last segment but keeps the slash before it, e.g. a URL
            // ending in /English/android_files.json becomes one ending in /English/.
            return uri.AbsoluteUri.Remove(uri.AbsoluteUri.Length - uri.Segments.Last().Length);
        }
    }
}
