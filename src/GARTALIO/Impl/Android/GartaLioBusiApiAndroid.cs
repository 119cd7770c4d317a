/*
 * Converts native return values into C# types, turning JSON strings into entity objects and second
 * counts into TimeSpan values. Nothing is cached, so every getter makes a new native call.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Android
{
    /// <summary>
    /// Thin bridge to the native XSBusiSdk static methods. Calls that return data are synchronous;
    /// withdraw, bind and reward results arrive later through GartaLioCallback.
    /// </summary>
    public class GartaLioBusiApiAndroid : IXSSdkBusiApi
    {
        /// <summary>
        /// The Java class is looked up when this object is created, and GartaLioClient creates it
        /// only on Android.
        /// </summary>
        private readonly AndroidJavaClass _ajc = new AndroidJavaClass("com.xstone.android.xsbusi.XSBusiSdk");

        public int GetBeansAmount()
        {
            return _ajc.CallStatic<int>("getBeansAmount");
        }

        public XSRedPacketRewardConfig GetRedPacketRewardConfig(int sourceId)
        {
            var jsonStr = _ajc.CallStatic<string>("getRedPacketRewardConfig", sourceId);
            // A null string from the native side is passed on as null, so callers must handle a
            // missing offer here just as with the mock.
            if (jsonStr == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<XSRedPacketRewardConfig>(jsonStr);
        }

        public void GetRedPacketReward(string configId, bool playVideo)
        {
            _ajc.CallStatic("getRedPacketReward", configId, playVideo);
        }

        public void OnRedPacketClosed(string configId)
        {
            _ajc.CallStatic("onRedPacketClosed", configId);
        }

        public void OnRedPacketOpen(string configId)
        {
            _ajc.CallStatic("onRedPacketOpen", configId);
        }

        public TimeSpan GetAirFloatRewardCd()
        {
            // The native value is read as whole seconds; for example, 90 gives 1 minute 30
            // seconds. The two cooldowns below work the same way.
            return TimeSpan.FromSeconds(_ajc.CallStatic<long>("getAirFloatRewardCD"));
        }

        public TimeSpan GetAirdropRewardCd()
        {
            return TimeSpan.FromSeconds(_ajc.CallStatic<long>("getAirdropRewardCD"));
        }

        public TimeSpan GetCdRewardCd()
        {
            return TimeSpan.FromSeconds(_ajc.CallStatic<long>("getCDRewardCD"));
        }

        public XSWithdrawInfo GetWithdrawInfo()
        {
            // A null string gives the shared Empty instance, and a JSON null also gives Empty,
            // inside FromJson.
            var jsonStr = _ajc.CallStatic<string>("getNewWithdrawConfig");
            if (jsonStr == null)
            {
                return XSWithdrawInfo.Empty;
            }
            return XSWithdrawInfo.FromJson(jsonStr);
        }

        public bool IsWithdrawRedotShow()
        {
            return _ajc.CallStatic<bool>("isWithdrawRedotShow");
        }

        public void Withdraw(int id)
        {
            _ajc.CallStatic("withdraw", id);
        }

        public void GetWithdrawRecords()
        {
            // Always passes 0; the records arrive later as a withdraw_record message.
            _ajc.CallStatic("getWithdrawRecord", 0);
        }

        public bool IsWxBind()
        {
            return _ajc.CallStatic<bool>("isWXBind");
        }

        public void WxBind()
        {
            _ajc.CallStatic("wxBind");
        }

        public bool IsBonusShow()
        {
            return _ajc.CallStatic<bool>("isBonusShow");
        }

        public string GetBonusAmount()
        {
            return _ajc.CallStatic<string>("getBonusAmount");
        }

        public void ReportLevel(int level)
        {
            _ajc.CallStatic("reportLevel", level);
        }
    }
}
