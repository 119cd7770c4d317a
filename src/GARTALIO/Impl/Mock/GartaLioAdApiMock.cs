/*
 * Stands in for the ad SDK off Android. Showing an ad finishes at once with an ad_over message
 * that carries the requested source and type, and the window show and close calls only write a log
 * line.
 */
using Newtonsoft.Json;
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Mock
{
    public class GartaLioAdApiMock : IXSSdkAdApi
    {
        const string LogTag = "GartaLioAdApiMock";


        public void ShowAd(int source, string type)
        {
            var adResult = new XSAdResultData
            {
                id = source,
                type = type,
                source = source,
            };
            // Dispatched synchronously, so the message is handled before ShowAd returns; callback
            // takes no action for ad_over.
            GartaLioCallback.MockCallback("ad_over", adResult);
        }

        public void OnGameWindowShow(int source, int mode)
        {
            Debug.Log("GartaLioAdApiMock.OnGameWindowShow");
        }

        public void OnGameWindowClose(int source, int mode)
        {
            Debug.Log("GartaLioAdApiMock.OnGameWindowClose");
        }

        public void OnGameWindowClose(int source)
        {
            Debug.Log("GartaLioAdApiMock.OnGameWindowClose");
        }
    }
}
