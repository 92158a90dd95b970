/*
 * Holds build metadata in static fields and fills them once, from the static constructor, by
 * parsing a key=value text resource loaded through Unity's Resources system. Load turns each line
 * holding an '=' into a dictionary entry and passes the map, with static binding flags, to
 * ReflectionUtils.InitObjectFromDictionary. The properties expose the stored values and convert
 * the timestamp and the define list on each read. AsString builds a one-line summary from those
 * properties. If the resource is absent, every string field stays empty and the numbers stay zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using UnityEngine;

namespace DRARITEC.BuildUtils
{
    public class BuildInfo
    {
        #region fields 

            /// <summary>
            /// Resource name passed to Resources.Load, so the text asset must be named BuildInfo
            /// inside a Resources folder.
            /// </summary>
            protected const String BuildInfoPath = "BuildInfo";
            /// <summary>
            /// Day, abbreviated month name, four-digit year and 24-hour time; the quoted colon is
            /// emitted literally rather than as the culture's time separator.
            /// </summary>
            protected const String TimestampFormat  = "d-MMM-yyyy HH':'mm";

            static private String _bundleIdentifier;
            static private String _bundleVersion;
            static private String _sourceCodeVersion;
            static private Int32 _buildNumber;
            /// <summary>
            /// Stored as a file time (100-nanosecond ticks since 1601 UTC); zero means no timestamp
            /// was loaded, which AsString reports as N/A.
            /// </summary>
            static private Int64 _buildTimestamp;

            static private String _buildJob;
            /// <summary>
            /// All defines are kept as one '|'-joined string, which the BuildDefines property
            /// splits on read and joins on write.
            /// </summary>
            static private String _buildDefines;
            static private String _milestoneCodename;

            static private String _iOsAppId;

        #endregion

        #region Public properties

            public static String BundleIdentifier
            {
                get
                {
                    return _bundleIdentifier;
                }

                protected set
                {
                    _bundleIdentifier = value;
                }
            }

            public static String BundleVersion
            {
                get
                {
                    return _bundleVersion;
                }

                protected set
                {
                    _bundleVersion = value;
                }
            }

            public static String SourceCodeVersion
            {
                get
                {
                    return _sourceCodeVersion;
                }

                protected set
                {
                    _sourceCodeVersion = value;
                }
            }

            public static String BuildJob
            {
                get
                {
                    return _buildJob;
                }

                protected set
                {
                    _buildJob = value;
                }
            }

            public static Int32 BuildNumber
            {
                get
                {
                    return _buildNumber;
                }

                protected set
                {
                    _buildNumber = value;
                }
            }

            public static DateTime BuildTimestamp
            {
                get
                {
                    // FromFileTime converts to local time, so the same stored value reads
                    // differently in different time zones.
                    return DateTime.FromFileTime(_buildTimestamp);
                }

                protected set
                {
                    _buildTimestamp = value.ToFileTime();
                }
            }

            public static IEnumerable<String> BuildDefines
            {
                get
                {
                    // An empty stored string splits into a single empty element, not an empty
                    // sequence; AsString trims the joined text to treat that as no defines.
                    return _buildDefines.Split(new Char[] { '|' });
                }

                protected set
                {
                    // Assigning null stores an empty string; for example {"DEBUG","BETA"} is
                    // stored as "DEBUG|BETA".
                    _buildDefines = (value != null) ? String.Join("|", value.ToArray<String>()) : String.Empty;
                }
            }

            public static String MilestoneCodename
            {
                get
                {
                    return _milestoneCodename;
                }

                set
                {
                    _milestoneCodename = value;
                }
            }

            public static String IosAppID
            {
                get
                {
                    return _iOsAppId;
                }

                set
                {
                    _iOsAppId = value;
                }
            }

        #endregion

        #region static constructors

            static BuildInfo()
            {
                _bundleIdentifier = String.Empty;
                _bundleVersion = String.Empty;
                _sourceCodeVersion = String.Empty;

                _buildJob = String.Empty;
                _buildDefines = String.Empty;
                _milestoneCodename = String.Empty;

                _iOsAppId = String.Empty;

                // Runs after the empty defaults are set, so any key missing from the resource
                // keeps an empty string rather than null.
                Load();
            }

        #endregion

        #region Public API 

            public static String AsString(Boolean alwaysFullInfo = false)
            {
                var definesText = String.Join(", ", BuildDefines.ToArray<String>());
                // Placeholder {4} is the separator, emitted before the defines {3} only when the
                // joined define text is non-blank; for example version "1.2", number 45 and
                // defines A, B give "1.2 #45 <time>  |  A, B".
                return String.Format(
		            "{0} #{1} {2}{4}{3}",
		            (!String.IsNullOrEmpty(BundleVersion)) ? BundleVersion : "N/A",
                    BuildNumber,
                    (_buildTimestamp > 0) ? BuildTimestamp.ToString(TimestampFormat) : "N/A",
                    definesText,
                    (!String.IsNullOrEmpty(definesText.Trim())) ? "  |  " : String.Empty);
            }

            public static void Load()
            {
                TextAsset infoText = Resources.Load<TextAsset>(BuildInfoPath);

                if(infoText != null)
                {
                    TextReader reader = new StringReader(infoText.text);

                    Dictionary<String, String> data = new Dictionary<String, String>();
                        String line = String.Empty;

                    while((line = reader.ReadLine()) != null)
                    {
                        // Splitting at the first '=' lets values contain '='; for example "Key =
                        // A=1|B" gives key "Key" and value "A=1|B".
                        Int32 pivot = line.IndexOf('=');
                        if(pivot != -1)
                        {
		                    String key = line.Substring(0, pivot).Trim();
		                    String value = line.Substring(pivot + 1).Trim();

		                    // Indexer assignment means a repeated key keeps its last value instead
		                    // of throwing.
		                    data[key] = value;
                        }
                    }

                    // A null instance together with BindingFlags.Static directs the call at
                    // BuildInfo's static members rather than at an object.
                    ReflectionUtils.InitObjectFromDictionary(typeof(BuildInfo), null, data, BindingFlags.Static | BindingFlags.FlattenHierarchy);
                }
            }

        #endregion

    }

}
