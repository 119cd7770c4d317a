/*
 * Forwards analytics events, page launches and the load-complete signal to static methods of one
 * native Java class.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using GARTALIO.Contract;

namespace GARTALIO.Impl.Android
{
    /// <summary>
    /// Forwards analytics events and page requests to the native GartaLio static class.
    /// </summary>
    public class GartaLioCoreApiAndroid : IXSSdkCoreApi
    {
        private readonly AndroidJavaClass _ajc = new AndroidJavaClass("com.xstone.android.xsbusi.GartaLio");

        public void OnEvent(string eventId)
        {
            _ajc.CallStatic("onEvent", eventId);
        }

        public void OnEvent(string eventId, Dictionary<string, string> eventData)
        {
            // The dictionary is sent as one JSON object string, for example {"level":"3"}; a null
            // dictionary becomes the text null.
            var eventDataJson = JsonConvert.SerializeObject(eventData);
            _ajc.CallStatic("onEvent", eventId, eventDataJson);
        }

        public void StartLocalPage(string pageName)
        {
            _ajc.CallStatic("startLocalPage", pageName);
        }

        public void OnGameLoadOver()
        {
            _ajc.CallStatic("onGameLoadOver");
        }
    }
}
