// Stand-in for SIS's MiniJson decoder: hands on to Newtonsoft.Json and returns Hashtables for
// objects, ArrayLists for arrays and plain values.
using System.Collections;
using Newtonsoft.Json.Linq;

namespace SIS
{
    public static class MiniJson
    {
        public static object JsonDecode(string json) => json == null ? null : Convert(JToken.Parse(json));

        static object Convert(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    var table = new Hashtable();
                    foreach (var p in o.Properties()) table[p.Name] = Convert(p.Value);
                    return table;
                case JArray a:
                    var list = new ArrayList();
                    foreach (var item in a) list.Add(Convert(item));
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
