/*
 * Wraps Newtonsoft.Json with shared settings: GetJsonString writes indented JSON and
 * GetObjectFromJson reads it back. Both default to TypeNameHandling.All, so type names are written
 * and honoured, and both take an optional contract resolver.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DRARITEC.Config
{
    public static class JsonUtils
    {
        public static string GetJsonString(object input,
            TypeNameHandling typeNameHandling = TypeNameHandling.All,
            IContractResolver contractResolver = null)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = typeNameHandling,
                ContractResolver = contractResolver
            };

            return JsonConvert.SerializeObject(input, Formatting.Indented, jsonSerializerSettings);
        }

        public static T GetObjectFromJson<T>(string input,
            TypeNameHandling typeNameHandling = TypeNameHandling.All,
            IContractResolver contractResolver = null)
        {
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
            {
                TypeNameHandling = typeNameHandling,
                ContractResolver = contractResolver
            };

            // Reading with TypeNameHandling.All uses the $type names in the text to choose which
            // types are created.
            return JsonConvert.DeserializeObject<T>(input, jsonSerializerSettings);
        }
    }
}
