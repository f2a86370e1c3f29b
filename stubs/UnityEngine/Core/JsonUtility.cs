// Stand-in for UnityEngine.JsonUtility (Unity engine): hands on to System.Text.Json with fields included.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static JsonSerializerOptions Options(bool pretty)
        {
            // Writes public properties but not private SerializeField fields, unlike Unity.
            return new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty };
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        }
    }
}
