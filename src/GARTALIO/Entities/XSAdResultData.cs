/*
 * Ad result payload with the same snake_case JSON mapping; the mock ad API sends it with ad_over.
 */
using Newtonsoft.Json;

namespace GARTALIO.Entities
{
    public class XSAdResultData
    {
        [JsonProperty("ad_id")]
        public int id;

        [JsonProperty("ad_type")]
        public string type;

        [JsonProperty("ad_source")]
        public int source;
    }
}
