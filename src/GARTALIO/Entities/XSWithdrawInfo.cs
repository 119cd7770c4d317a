/*
 * Parses the withdraw options JSON into the full list plus two lists split by type, with a shared
 * Empty instance for when there is no data. FromJson reads the withdrawConfigs array in order and
 * puts each entry into exactly one of the two lists, so the full list always equals their union.
 * The split lists hold the same objects as the full list, so a change to an entry shows in both
 * places.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GARTALIO.Entities
{
    public class XSWithdrawInfo
    {
        /// <summary>
        /// Shared by every caller that receives it, so its lists must not be modified.
        /// </summary>
        public static readonly XSWithdrawInfo Empty = new XSWithdrawInfo
        {
            withdrawConfigs = new List<XSWithdrawConfig>(),
            newUserWithdrawConfigs = new List<XSWithdrawConfig>(),
            noLimitWithdrawConfigs = new List<XSWithdrawConfig>()
        };

        public List<XSWithdrawConfig> withdrawConfigs;

        public List<XSWithdrawConfig> newUserWithdrawConfigs;

        public List<XSWithdrawConfig> noLimitWithdrawConfigs;

        public static XSWithdrawInfo FromJson(string json)
        {
            JObject jo = JsonConvert.DeserializeObject<JObject>(json);
            // Newtonsoft returns null for the JSON text null, which yields Empty instead of a new
            // object.
            if (jo == null)
            {
                return Empty;
            }
            List<XSWithdrawConfig> withdrawConfigs;
            // A missing key, or one present with the value null, gives an empty list.
            var o = jo.GetValue("withdrawConfigs");
            if (o != null && o.Type != JTokenType.Null)
            {
                withdrawConfigs = o.ToObject<List<XSWithdrawConfig>>();
            }
            else
            {
                withdrawConfigs = new List<XSWithdrawConfig>();
            }
            var newUserWithdrawConfigs = new List<XSWithdrawConfig>();
            var noLimitWithdrawConfigs = new List<XSWithdrawConfig>();
            foreach (var withdrawConfig in withdrawConfigs)
            {
                // Example: the mock data has six type-1 entries and three type-2 entries, giving
                // six new-user and three no-limit options.
                if (withdrawConfig.type == 1)
                {
                    newUserWithdrawConfigs.Add(withdrawConfig);
                }
                else
                {
                    noLimitWithdrawConfigs.Add(withdrawConfig);
                }
            }
            return new XSWithdrawInfo
            {
                withdrawConfigs = withdrawConfigs,
                newUserWithdrawConfigs = newUserWithdrawConfigs,
                noLimitWithdrawConfigs = noLimitWithdrawConfigs
            };
        }
    }
}
