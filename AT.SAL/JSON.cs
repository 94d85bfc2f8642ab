/*
 * Converts between JSON text and plain collections using Newtonsoft.Json. Decoding parses a token
 * tree and ToCollection walks it recursively into Hashtables, ArrayLists and leaf values. Both
 * directions return null instead of throwing when anything fails.
 */
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AT.SAL
{
    /// <summary>
    /// JSON text to and from the collections the handlers read: objects are Hashtables, arrays ArrayLists.
    /// </summary>
    public class JSON
    {
        public static object JsonDecode(string json)
        {
            try
            {
                JsonTextReader reader = new JsonTextReader(new StringReader(json));
                // Without this, date-like strings would be parsed into DateTime, and callers'
                // ToString() would no longer return the server's text.
                reader.DateParseHandling = DateParseHandling.None;
                return ToCollection(JToken.Load(reader));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string JsonEncode(object json)
        {
            try
            {
                return JsonConvert.SerializeObject(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Recurses into each object property and array item, so nesting of any depth maps to
        /// nested Hashtables and ArrayLists.
        /// </summary>
        private static object ToCollection(JToken token)
        {
            if (token is JObject)
            {
                Hashtable hash = new Hashtable();
                foreach (JProperty property in ((JObject)token).Properties())
                    hash[property.Name] = ToCollection(property.Value);
                return hash;
            }
            if (token is JArray)
            {
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)token)
                    list.Add(ToCollection(item));
                return list;
            }
            // Leaves give their raw value: string, bool, long for integers, double for decimals,
            // or null for JSON null.
            return ((JValue)token).Value;
        }
    }
}
