/*
 * Plain ad request whose fields map to snake_case JSON keys when serialized for the native showAd
 * call.
 */
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    public class XSAdConfig
    {
        [JsonProperty("ad_id")]
        public int id;

        [JsonProperty("ad_type")]
        public string type;

        [JsonProperty("ad_source")]
        public int source;
    }
}
