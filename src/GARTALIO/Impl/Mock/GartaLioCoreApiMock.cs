/*
 * Writes each analytics event, page launch and load-complete signal to the Unity console instead
 * of sending it anywhere. Events are framed between rule lines so they stand out in the log.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using GARTALIO.Contract;

namespace GARTALIO.Impl.Mock
{
    public class GartaLioCoreApiMock : IXSSdkCoreApi
    {
        const string LogTag = "GartaLioCoreApiMock";


        public void OnEvent(string eventId)
        {
            Debug.Log("===============\nGartaLioCoreApiMock.onEvent\neventId: " + eventId + "\n===============\n");
        }

        public void OnEvent(string eventId, Dictionary<string, string> eventData)
        {
            // Serialized the same way as on Android, so the logged JSON matches what the native
            // side would receive.
            var eventDataJson = JsonConvert.SerializeObject(eventData);
            Debug.Log("===============\nGartaLioCoreApiMock.onEvent\neventId: " + eventId + "\neventData: \n" + eventDataJson + "\n===============\n");
        }

        public void StartLocalPage(string pageName)
        {
            Debug.Log("GartaLioCoreApiMock.StartLocalPage : " + pageName);
        }

        public void OnGameLoadOver()
        {
            Debug.Log("GartaLioCoreApiMock.OnGameLoadOver");
        }
    }
}
