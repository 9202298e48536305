// Stand-in for Facebook.MiniJSON (Facebook SDK for Unity): the same JSON reading as Unity IAP's MiniJSON stand-in.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return UnityEngine.Purchasing.MiniJSON.Json.Deserialize(json);
        }
    }
}
