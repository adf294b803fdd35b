// Stand-in for Facebook.MiniJSON (from the Facebook SDK; working replacement handing on to Newtonsoft.Json):
// Json.Serialize, as WebSocketCenter calls it (dictionaries, strings, null → "null").
using Newtonsoft.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
