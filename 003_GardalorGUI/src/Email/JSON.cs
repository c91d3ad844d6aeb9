using Newtonsoft.Json;

namespace Gardalor.Email
{
    public class JSON
    {
        public T DeserializeObj<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
