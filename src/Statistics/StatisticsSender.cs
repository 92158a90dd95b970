/*
 * Wraps AppMetrica event reporting. Every overload uses the event type's name as the event name.
 * Parameters are either a single flag, a caller-built dictionary, or a chain of event values
 * nested under a key.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Statistics
{
    public static class StatisticsSender 
    {
        
        public static void SendEvent(StatisticsEventType type, StatisticsEventData data)
        {
            // The flag value here is the integer 1, while the keyed overload uses the string "1".
            Dictionary<string, object> eventStats = new Dictionary<string, object>() { {data.ToString(), 1} };  
            AppMetrica.Instance.ReportEvent(type.ToString(),eventStats);
        }

        public static void SendEvent(StatisticsEventType type, StatisticsEventkey eventKey, params StatisticsEventData[] eventValues)
        {
            // An empty params array, as when no values are passed, takes the flag branch.
            var eventStats = eventValues.Any() ? GetDictionary(eventKey, eventValues) : new Dictionary<string, object>() { {eventKey.ToString(), "1"} }; //ключ - название тригера, значение - показывает, что триггер был достигнут
            AppMetrica.Instance.ReportEvent(type.ToString(),eventStats);
        }

        public static void SendEvent(StatisticsEventType type, Dictionary<string,object> data)
        {
            AppMetrica.Instance.ReportEvent(type.ToString(),data);
        }
        
        private static Dictionary<string, object> GetDictionary(StatisticsEventkey key, StatisticsEventData[] values)
        {
            foreach (var element in values)
            {
                Debug.Log(element);
            }

            // Built from the innermost value outward: the last value is the leaf and each earlier
            // one wraps it. So key All with [first, ice] gives {All: {first: ice}}, and a single
            // value [first] gives {All: first}.
            object nestedValue = values.Last().ToString();
            for (int i = values.Length - 2; i >= 0; i--)
            {
                Dictionary<string, object> dictionary= new Dictionary<string, object>()
                {
                    {
                        values[i].ToString(),
                        nestedValue
                    }
                };
                nestedValue = dictionary;
            }

            Dictionary<string, object> result = new Dictionary<string, object>()
            {
                {
                    key.ToString(),
                    nestedValue
                }
            };
            return result;
        }
    }
}
