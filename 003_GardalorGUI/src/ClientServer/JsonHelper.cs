using Gardalor.Email;
using Newtonsoft.Json;

namespace Gardalor.ClientServer
{
    public static class JsonHelper
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string json)
        {
            return new JSON().DeserializeObj<T>(json);
        }
    }
}
