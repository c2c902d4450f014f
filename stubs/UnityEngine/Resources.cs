// Stand-in for the engine's Resources, TextAsset and JsonUtility. Resources.Load reads the
// Resources folder beside the program: a .json file is a prefab for Load<GameObject> (a name,
// components by type name with their field values, children) or plain text for Load<TextAsset>.
// JsonUtility hands on to Newtonsoft.Json.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static GameObject _assets;

        public static T Load<T>(string path) where T : Object
        {
            var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var text = File.ReadAllText(file);
            if (typeof(T) == typeof(TextAsset)) return new TextAsset(text) { name = path } as T;
            if (!_assets)
            {
                _assets = new GameObject("Resources");
                _assets.SetActive(false);
            }
            return Build(JObject.Parse(text), _assets.transform) as T;
        }

        static GameObject Build(JObject json, Transform parent)
        {
            var go = new GameObject((string)json["name"]);
            go.transform.SetParent(parent, false);
            foreach (JObject c in json["components"] ?? new JArray())
            {
                var type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType((string)c["type"])).First(t => t != null);
                var component = go.AddComponent(type);
                JsonConvert.PopulateObject(c["fields"]?.ToString() ?? "{}", component);
            }
            foreach (JObject child in json["children"] ?? new JArray())
                Build(child, go.transform);
            return go;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
