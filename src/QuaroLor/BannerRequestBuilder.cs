using System.Text;
using UnityEngine;

namespace QuaroLor
{
    internal static class BannerRequestBuilder
    {
        private const string Scheme = "http:";
        private const string Server = "http://ad.banners.example/";
        private const string ApiVersion = "api/v1/";
        private const string ApiFrequence = "frequence?";
        private const string ApiBanners = "banners?";
        private const string ApiLogs = "logs?";

        public static string GetFrequenceUrl()
        {
            var builder = new StringBuilder();
            builder.Append($"{Server}{ApiVersion}{ApiFrequence}bundle_id=" + BundleId + $"&platform={Platform}");
            return builder.ToString();
        }

        public static string GetBannersUrl()
        {
            var builder = new StringBuilder();
            builder.Append($"{Server}{ApiVersion}{ApiBanners}bundle_id=" + BundleId + $"&platform={Platform}&locale={Locale}&resolution={Resolution}&connection_type={ConnectionType}");
            return builder.ToString();
        }

        public static string PutLogsUrl(string bannerId, UserAction userAction)
        {
            var builder = new StringBuilder();
            builder.Append($"{Server}{ApiVersion}{ApiLogs}bundle_id=" + BundleId + $"&platform={Platform}&banner_id=" + bannerId + "&action=");
            switch (userAction)
            {
                case UserAction.View:
                    builder.Append("view");
                    break;
                case UserAction.Viewed:
                    builder.Append("viewed");
                    break;
                case UserAction.Click:
                    builder.Append("click");
                    break;
                case UserAction.Redirect:
                    builder.Append("redirect");
                    break;
            }
            return builder.ToString();
        }

        private static string BundleId
        {
            get { return Application.identifier; }
        }

        private static string Platform
        {
            get
            {
#if UNITY_IOS
                return "ios";
#else
                return "android";
#endif
            }
        }

        private static string Locale
        {
            get
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Afrikaans:
                        return "af";
                    case SystemLanguage.Arabic:
                        return "ar";
                    case SystemLanguage.Basque:
                        return "eu";
                    case SystemLanguage.Belarusian:
                        return "by";
                    case SystemLanguage.Bulgarian:
                        return "bg";
                    case SystemLanguage.Catalan:
                        return "ca";
                    case SystemLanguage.Chinese:
                        return "zh";
                    case SystemLanguage.ChineseSimplified:
                        return "zh-rCN";
                    case SystemLanguage.Czech:
                        return "cs";
                    case SystemLanguage.Danish:
                        return "da";
                    case SystemLanguage.Dutch:
                        return "nl";
                    case SystemLanguage.English:
                        return "en";
                    case SystemLanguage.Estonian:
                        return "et";
                    case SystemLanguage.Faroese:
                        return "fo";
                    case SystemLanguage.Finnish:
                        return "fi";
                    case SystemLanguage.French:
                        return "fr";
                    case SystemLanguage.German:
                        return "de";
                    case SystemLanguage.Greek:
                        return "el";
                    case SystemLanguage.Hebrew:
                        return "iw";
                    case SystemLanguage.Hungarian:
                        return "hu";
                    case SystemLanguage.Icelandic:
                        return "is";
                    case SystemLanguage.Indonesian:
                        return "in";
                    case SystemLanguage.Italian:
                        return "it";
                    case SystemLanguage.Japanese:
                        return "ja";
                    case SystemLanguage.Korean:
                        return "ko";
                    case SystemLanguage.Latvian:
                        return "lv";
                    case SystemLanguage.Lithuanian:
                        return "lt";
                    case SystemLanguage.Norwegian:
                        return "no";
                    case SystemLanguage.Polish:
                        return "pl";
                    case SystemLanguage.Portuguese:
                        return "pt";
                    case SystemLanguage.Romanian:
                        return "ro";
                    case SystemLanguage.Russian:
                        return "ru";
                    case SystemLanguage.SerboCroatian:
                        return "sh";
                    case SystemLanguage.Slovak:
                        return "sk";
                    case SystemLanguage.Slovenian:
                        return "sl";
                    case SystemLanguage.Spanish:
                        return "es";
                    case SystemLanguage.Swedish:
                        return "sv";
                    case SystemLanguage.Thai:
                        return "th";
                    case SystemLanguage.Turkish:
                        return "tr";
                    case SystemLanguage.Ukrainian:
                        return "uk";
                    case SystemLanguage.Unknown:
                        return "en";
                    case SystemLanguage.Vietnamese:
                        return "vi";
                    default:
                        return "en";
                }
            }
        }

        private static string Resolution
        {
            get { return Screen.width + "x" + Screen.height; }
        }

        private static string ConnectionType
        {
            get
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    return "wifi";
                }
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    return "mobile";
                }
                return string.Empty;
            }
        }

        public static string GetStaticUrl(string partUrl)
        {
            return Scheme + partUrl;
        }

        public enum UserAction
        {
            View = 0,
            Viewed,
            Click,
            Redirect,
        }
    }
}
