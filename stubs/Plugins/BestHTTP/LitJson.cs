// Stand-in for the LitJson copy bundled with BestHTTP: a thin wrapper that hands every call on to the LitJson package.
namespace BestHTTP.JSON.LitJson
{
    public class JsonData
    {
        readonly global::LitJson.JsonData inner;

        public JsonData() : this(new global::LitJson.JsonData()) { }

        JsonData(global::LitJson.JsonData inner) { this.inner = inner; }

        internal static JsonData Wrap(global::LitJson.JsonData data) => data == null ? null : new JsonData(data);

        /// <summary>An absent key throws KeyNotFoundException; a JSON null gives null.</summary>
        public JsonData this[string key]
        {
            get => Wrap(inner[key]);
            set => inner[key] = value?.inner;
        }

        public bool ContainsKey(string key) => inner.ContainsKey(key);

        /// <summary>The JSON text; a string keeps its quotes.</summary>
        public string ToJson() => inner.ToJson();

        /// <summary>The value of a string, number or boolean; LitJson's own text for objects and arrays.</summary>
        public override string ToString() => inner.ToString();

        public static implicit operator JsonData(string value) => new JsonData(new global::LitJson.JsonData(value));
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => JsonData.Wrap(global::LitJson.JsonMapper.ToObject(json));

        public static T ToObject<T>(string json) => global::LitJson.JsonMapper.ToObject<T>(json);
    }
}
