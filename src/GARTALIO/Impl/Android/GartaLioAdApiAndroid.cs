using Newtonsoft.Json;
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Android
{
    /// <summary>
    /// Forwards ad calls to the static methods of the native XSAdSdk class; results come back
    /// through GartaLioCallback.
    /// </summary>
    public class GartaLioAdApiAndroid : IXSSdkAdApi
    {
        /// <summary>
        /// Constructing this needs the Java class in the Android build. GartaLioClient only creates it
        /// on Android.
        /// </summary>
        private readonly AndroidJavaClass _ajc = new AndroidJavaClass("com.xstone.android.xsbusi.XSAdSdk");

        
        public void ShowAd(int source, string type)
        {
            var config = new XSAdConfig
            {
                id = source,
                type = type,
                source = source,
            };
            // The config goes over as JSON using the ad_id, ad_type and ad_source names from
            // XSAdConfig.
            var configJson = JsonConvert.SerializeObject(config);
            _ajc.CallStatic("showAd", configJson);
        }

        public void OnGameWindowShow(int source, int mode)
        {
            _ajc.CallStatic("onGameWindowShow", source, mode);
        }

        public void OnGameWindowClose(int source, int mode)
        {
            _ajc.CallStatic("onGameWindowClose", source, mode);
        }

        public void OnGameWindowClose(int source)
        {
            _ajc.CallStatic("onGameWindowClose", source);
        }
    }
}
