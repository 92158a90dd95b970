/*
 * Builds bundle and revision file names from a name, a version and a platform tag. PlatformString
 * maps the Unity runtime platform to "android", "ios" or "pc", and the patterns join the parts
 * with dots.
 */
using System;

using UnityEngine;

namespace DRARITEC.BuildUtils
{ 
    public class BundlesUtils
    {
        #region Format constants

	        private const String BundleFileIdPattern = "{0}.{1}.{2}";
            private const String BundleFileNamePattern = "{0}.{1}.{2}.unity3d";
            private const String RevisionFileNamePattern = "{0}.revision";

        #endregion

        #region Public API

            /// <summary>
            /// For example ("ui", "3", RuntimePlatform.Android) gives "ui.3.android.unity3d";
            /// MakeBundleFileId gives the same without the extension.
            /// </summary>
            public static String MakeBundleFileName(String name, String version, RuntimePlatform platform)
            {
                return String.Format(BundleFileNamePattern, name, version, PlatformString(platform));
            }

            public static String MakeBundleFileId(String name, String version, RuntimePlatform platform)
            {
                return String.Format(BundleFileIdPattern, name, version, PlatformString(platform));
            }

            /// <summary>
            /// Appends ".revision" to the given name, for example "ui.3.android.unity3d.revision".
            /// </summary>
            public static String MakeRevisionFileName(String bundleFileName)
            {
                return String.Format(RevisionFileNamePattern, bundleFileName);
            }

            public static String PlatformString(RuntimePlatform platform)
            {
                switch(platform)
                {
                    case RuntimePlatform.Android: return "android";
                    case RuntimePlatform.IPhonePlayer: return "ios";

                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                    case RuntimePlatform.LinuxPlayer:
                        return "pc";

                    // Any other platform throws NotSupportedException, so both bundle name
                    // builders throw for it too.
                    default:
                        throw new NotSupportedException("platform=" + platform);
                }
            }

        #endregion
    }
}
