// Stand-in for Firebase's Firebase.Database.DataSnapshot: the JSON value found at a path when it was read.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class DataSnapshot
    {
        private readonly JToken _value;

        internal DataSnapshot(JToken value)
        {
            _value = value;
        }

        // null when nothing is stored at the path.
        public string GetRawJsonValue()
        {
            return _value?.ToString(Formatting.None);
        }
    }
}
