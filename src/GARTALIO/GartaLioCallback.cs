/*
 * Receives SDK results as JSON strings and routes each one to game code by its action name. Each
 * message is an object with an action key naming the event and a jsonData key holding the payload.
 * The payload is converted to the matching result type and passed to mainLogic, its withdraw
 * dialog, the toast manager or the saved user data. Mock results built by MockCallback go through
 * the same callback method, so game code cannot tell the two sources apart.
 */
using Entities;
using Game;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using Widgets;
using GARTALIO.Entities;

namespace GARTALIO
{
    public class GartaLioCallback : MonoBehaviour
    {
        /// <summary>
        /// Envelope keys; MockCallback writes them and callback reads them, so the two must stay in
        /// step.
        /// </summary>
        private const string ResultKeyAction = "action";
        private const string ResultKeyData = "jsonData";

        /// <summary>
        /// Must be set before any red packet, withdraw, record, bind or redot message arrives,
        /// since those branches dereference it.
        /// </summary>
        public MainLogic mainLogic;


        public void callback(string resultJson)
        {
            JObject jo = JsonConvert.DeserializeObject<JObject>(resultJson);
            // The message must contain an action key. An unknown action falls through every branch
            // and is ignored, and ad_play, ad_over and ad_cd are accepted without any effect.
            var action = jo[ResultKeyAction].ToObject<string>();
            if ("ad_play".Equals(action))
            {

            }
            else if ("ad_error".Equals(action))
            {
                ToastManager.Get().ShowText("视频加载失败，请稍后重试");
            }
            else if ("ad_over".Equals(action) || "ad_cd".Equals(action))
            {
            }
            else if ("beans_add_sync".Equals(action))
            {
                var result = jo[ResultKeyData].ToObject<XSBeansChangedResultData>();
                var userData = UserData.Get();
                // The SDK's total replaces the local amount instead of adding addAmount, so a
                // repeated message leaves the same value.
                userData.amount = result.userAmount;
                userData.Save();
            }
            else if ("redpacket_got".Equals(action))
            {
                var result = jo[ResultKeyData].ToObject<XSRedpacketGotResultData>();
                mainLogic.HandleRedpacketGotResultData(result);
            }
            else if ("withdraw".Equals(action))
            {
                var result = jo[ResultKeyData].ToObject<XSWithdrawResultData>();
                mainLogic.dialogWithdraw.HandleWithdrawResult(result);
            }
            else if ("withdraw_record".Equals(action))
            {
                var result = jo[ResultKeyData].ToObject<XSWithdrawRecordsResultData>();
                mainLogic.dialogWithdraw.HandleWithdrawRecordsResult(result);
            }
            else if ("wxbind".Equals(action))
            {
                var result = jo[ResultKeyData].ToObject<XSWxBindResultData>();
                mainLogic.dialogWithdraw.HandleWxBindResult(result);
            }
            else if ("toast".Equals(action))
            {
                var result = jo[ResultKeyData].ToObject<XSToastResultData>();
                ToastManager.Get().ShowText(result.msg);
            }
            else if ("withdraw_redot".Equals(action))
            {
                // 显示提现红点
                mainLogic.ShowWithdrawDot();
            }
        }

        /// <summary>
        /// Runs the same path as a real callback by wrapping the data in the action envelope and
        /// serializing it to JSON. If no GartaLioCallback exists in the scene, the call is silently
        /// dropped.
        /// </summary>
        public static void MockCallback(string action, object data)
        {
            var callback = FindObjectOfType<GartaLioCallback>();
            if (callback != null)
            {
                var result = new Dictionary<string, object>
                {
                    [ResultKeyAction] = action,
                    [ResultKeyData] = data
                };
                // The payload is serialized and then parsed again, so it must survive a JSON round
                // trip; a null payload becomes jsonData null, which the redot branch never reads.
                var resultJson = JsonConvert.SerializeObject(result);
                callback.callback(resultJson);
            }
        }
    }
}
