// Stand-in for Unity's UnityEngine.JsonUtility: JSON of public and [SerializeField] fields (nested [Serializable] types, arrays, lists).
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsContractResolver(false),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            // Only the top-level object gets OnBeforeSerialize here, and in FromJson
            // OnAfterDeserialize; Unity also calls them on nested serializable objects.
            return JsonConvert.SerializeObject(obj, s_settings);
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            T result = JsonConvert.DeserializeObject<T>(json, s_settings);
            (result as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return result;
        }
    }
}
