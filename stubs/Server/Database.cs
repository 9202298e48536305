// Stand-in for the Firebase Realtime Database REST API: one JSON tree, GET/PUT/DELETE of any path.json.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Server
{
    internal class Database
    {
        private static readonly JsonSerializerSettings m_settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        private JToken m_root;

        public void Handle(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            if (!path.EndsWith(".json"))
            {
                Servers.Reply(context, 404, "{\"error\":\"path must end in .json\"}");
                return;
            }
            // Keys are not checked here for the characters Firebase forbids in keys (. $ # [ ]).
            string[] keys = path.Substring(0, path.Length - 5).Split('/', StringSplitOptions.RemoveEmptyEntries);
            string method = context.Request.HttpMethod;
            if (method == "GET")
            {
                // This stub ignores the query string, so Firebase's shallow, orderBy and filter
                // parameters have no effect, and it checks no auth or security rules.
                JToken node = m_root;
                foreach (string key in keys)
                {
                    node = (node as JObject)?[key];
                }
                Servers.Reply(context, 200, Show(node));
                return;
            }
            JToken body;
            try
            {
                body = method == "DELETE" ? null : JsonConvert.DeserializeObject<JToken>(Servers.Body(context), m_settings);
            }
            catch (JsonException e)
            {
                Servers.Reply(context, 400, JsonConvert.SerializeObject(new { error = "Invalid data; couldn't parse JSON: " + e.Message }));
                return;
            }
            // PATCH and POST go to the 400 branch in this stub, unlike the Firebase REST API,
            // which updates the given children on PATCH and adds a child under a generated key on
            // POST.
            switch (method)
            {
                case "PUT":
                case "DELETE":
                    m_root = Set(m_root, keys, 0, body);
                    Servers.Reply(context, 200, Show(Clean(body)));
                    break;
                default:
                    Servers.Reply(context, 400, "{\"error\":\"unsupported method\"}");
                    break;
            }
        }

        // Returns the node after writing value at keys[index..]; null means the node is gone (empty objects vanish).
        private static JToken Set(JToken node, string[] keys, int index, JToken value)
        {
            if (index == keys.Length)
            {
                return Clean(value);
            }
            var obj = node as JObject ?? new JObject();
            JToken child = Set(obj[keys[index]], keys, index + 1, value);
            if (child == null)
            {
                obj.Remove(keys[index]);
            }
            else
            {
                obj[keys[index]] = child;
            }
            return obj.Count == 0 ? null : obj;
        }

        // Stored form: arrays become objects keyed by index, nulls and empty objects are dropped.
        private static JToken Clean(JToken value)
        {
            if (value is JObject || value is JArray)
            {
                var obj = new JObject();
                var items = value is JObject o ? o.Properties().Select(p => (p.Name, p.Value)) : value.Select((v, i) => (i.ToString(), v));
                foreach (var (key, item) in items)
                {
                    JToken clean = Clean(item);
                    if (clean != null)
                    {
                        obj[key] = clean;
                    }
                }
                return obj.Count == 0 ? null : obj;
            }
            return value == null || value.Type == JTokenType.Null ? null : value;
        }

        // Firebase's rule: an object whose keys are all integers, filling more than half of 0..max, reads as an array.
        private static string Show(JToken node)
        {
            return node == null ? "null" : Shape(node).ToString(Formatting.None);
        }

        private static JToken Shape(JToken node)
        {
            if (!(node is JObject obj))
            {
                return node;
            }
            var indexes = obj.Properties().Select(p => int.TryParse(p.Name, out int i) && i >= 0 && i.ToString() == p.Name ? i : -1).ToList();
            if (indexes.Contains(-1) || 2 * indexes.Count <= indexes.Max() + 1)
            {
                return new JObject(obj.Properties().Select(p => new JProperty(p.Name, Shape(p.Value))));
            }
            return new JArray(Enumerable.Range(0, indexes.Max() + 1).Select(i => obj[i.ToString()] is JToken v ? Shape(v) : JValue.CreateNull()));
        }
    }
}
