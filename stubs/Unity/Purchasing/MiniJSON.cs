// Stand-in for UnityEngine.Purchasing.MiniJSON (Unity IAP): JSON text to Dictionary<string, object>, List<object>, long, double, string, bool; null for bad text.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
                return Plain(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        private static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    return obj.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray array:
                    return array.Select(Plain).ToList();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
