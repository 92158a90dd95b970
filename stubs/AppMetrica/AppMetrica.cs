// Stand-in for the Yandex AppMetrica plug-in (statistics service): each reported event is logged as JSON-like text.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public interface IYandexAppMetrica
{
    void ReportEvent(string message, Dictionary<string, object> parameters);
}

public class YandexAppMetricaConfig
{
}

public class AppMetrica : IYandexAppMetrica
{
    private static AppMetrica _instance;

    public static IYandexAppMetrica Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AppMetrica();
            }
            return _instance;
        }
    }

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        var text = new StringBuilder();
        Write(text, parameters);
        Debug.Log("AppMetrica: event " + message + " " + text);
    }

    private static void Write(StringBuilder text, object value)
    {
        if (value == null)
        {
            text.Append("null");
        }
        else if (value is string)
        {
            text.Append('"').Append(value).Append('"');
        }
        else if (value is IDictionary)
        {
            text.Append('{');
            var first = true;
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                if (!first)
                {
                    text.Append(", ");
                }
                first = false;
                text.Append('"').Append(entry.Key).Append("\": ");
                Write(text, entry.Value);
            }
            text.Append('}');
        }
        else
        {
            text.Append(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
