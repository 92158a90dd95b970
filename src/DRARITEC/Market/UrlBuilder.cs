/*
 * Builds the server URL of the market manifest from the app identifier, a language name and the
 * fixed file name android_files.json, placed under a MarketV3 folder.
 */
using UnityEngine;

namespace DRARITEC.Market
{
    public class UrlBuilder
    {
        public static string Language
        {
            get
            {
                // An undetected system language falls back to "English"; any other value is the
                // enum name, such as "French", which also becomes the local folder name in
                // Manifest.
                if(Application.systemLanguage == SystemLanguage.Unknown)
                {
                    return SystemLanguage.English.ToString();
                }

                return Application.systemLanguage.ToString();
            }
        }

        public static string CreateManifestURL()
        {
            string manifestName = ManifestName;
            string manifestURL = "http://cdn.bookstudio.example/" + ApplicationIdentifier + "/MarketV3/" + Language + "/" + manifestName;
            // Going through Uri returns the normalized absolute form, with characters that are not
            // allowed in a URL escaped.
            string absolutePath = new System.Uri(manifestURL).AbsoluteUri;

            return absolutePath;
        }

        /// <summary>
        /// Same as the parameterless form but with the language given, which Manifest uses for its
        /// English fallback.
        /// </summary>
        public static string CreateManifestURL(string language)
        {
            string manifestName = ManifestName;
            string manifestURL = "http://cdn.bookstudio.example/" + ApplicationIdentifier + "/MarketV3/" + language + "/" + manifestName;
            string absolutePath = new System.Uri(manifestURL).AbsoluteUri;

            return absolutePath;
        }

        private static string ApplicationIdentifier { get { return Application.identifier; } }
        private static string ManifestName
        {
            get
            {

                string fileName = "files.json";


                // Always android_files.json, whatever the platform.
                return "android_" + fileName;
            }
        }
    }
}
