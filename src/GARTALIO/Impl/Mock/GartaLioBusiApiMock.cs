/*
 * Simulates the business SDK off Android with local state: a beans balance kept in PlayerPrefs, a
 * list of floating red packets not yet claimed, a bind flag, and withdraw options parsed once from
 * embedded JSON. Calls that are asynchronous on the native side send their result at once through
 * GartaLioCallback.MockCallback, so game code handles the result before the call returns. Claiming
 * a red packet sends redpacket_got first and then adds the reward to the balance, which sends
 * beans_add_sync and then withdraw_redot.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Mock
{
    public class GartaLioBusiApiMock : IXSSdkBusiApi
    {
        const string LogTag = "GartaLioBusiApiMock";

        /// <summary>
        /// FromJson ignores the extra redBeans key because XSWithdrawConfig has no field for it.
        /// </summary>
        const string JsonWithdrawInfo = "{\"withdrawConfigs\":[{\"balance\":\"0.3\",\"daysUp\":1,\"id\":1,\"redBeans\":3000,\"residue\":10,\"type\":1},{\"balance\":\"0.5\",\"daysUp\":1,\"id\":11,\"redBeans\":5000,\"residue\":2,\"type\":1},{\"balance\":\"1\",\"daysUp\":0,\"id\":13,\"redBeans\":10000,\"residue\":2,\"type\":1},{\"balance\":\"1.5\",\"daysUp\":0,\"id\":15,\"redBeans\":15000,\"residue\":2,\"type\":1},{\"balance\":\"3\",\"daysUp\":0,\"id\":17,\"redBeans\":30000,\"residue\":2,\"type\":1},{\"balance\":\"15\",\"daysUp\":0,\"id\":19,\"redBeans\":150000,\"residue\":1,\"type\":1},{\"balance\":\"300\",\"daysUp\":0,\"id\":20,\"redBeans\":3000000,\"residue\":0,\"type\":2},{\"balance\":\"500\",\"daysUp\":0,\"id\":21,\"redBeans\":5000000,\"residue\":0,\"type\":2},{\"balance\":\"1000\",\"daysUp\":0,\"id\":22,\"redBeans\":10000000,\"residue\":0,\"type\":2}]}";
        const string JsonWithdrawRecordsResultData = "{\"code\":0,\"msg\":\"success\",\"data\":[{\"id\":5,\"date\":\"2021-01-27 00:27:23\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"},{\"id\":4,\"date\":\"2021-01-27 00:27:18\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"},{\"id\":3,\"date\":\"2021-01-27 00:27:13\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"},{\"id\":2,\"date\":\"2021-01-27 00:27:08\",\"amount\":0.3,\"status\":1,\"msg\":\"提现成功\",\"info\":\"提现已到账，请查收\"}]}";
        /// <summary>
        /// Static, so it is parsed once per run and shared by every instance; residue changes made
        /// by Withdraw last until the app restarts.
        /// </summary>
        private static readonly XSWithdrawInfo WithdrawInfo = XSWithdrawInfo.FromJson(JsonWithdrawInfo);
        private static readonly XSWithdrawRecordsResultData WithdrawRecordsResultData = JsonConvert.DeserializeObject<XSWithdrawRecordsResultData>(JsonWithdrawRecordsResultData);

        private const string KeyUserAmount = "mock:user-amount";
        /// <summary>
        /// Null until first needed; SyncLocalUserAmount loads it from PlayerPrefs and uses 0 when
        /// nothing is saved.
        /// </summary>
        private int? _userAmount;

        private bool _isWxBind;

        /// <summary>
        /// Floating offers handed out but not yet claimed; GetRedPacketReward removes an entry by
        /// its configId.
        /// </summary>
        private List<XSRedPacketRewardConfig> _floatRedPacketRewardConfigs = new List<XSRedPacketRewardConfig>();

        private void SyncLocalUserAmount()
        {
            if (_userAmount == null)
            {
                _userAmount = PlayerPrefs.GetInt(KeyUserAmount, 0);
            }
        }

        /// <summary>
        /// Loads the balance first because adding to a null int? would leave it null. Example: a
        /// saved balance of 300 plus a reward of 100 stores 400 and sends userAmount 400 with
        /// addAmount 100.
        /// </summary>
        private void ModifyAndNotifyUserAmount(int amount)
        {
            SyncLocalUserAmount();
            _userAmount += amount;
            PlayerPrefs.SetInt(KeyUserAmount, _userAmount.Value);
            var result = new XSBeansChangedResultData
            {
                addAmount = amount,
                userAmount = _userAmount.Value,
            };
            GartaLioCallback.MockCallback("beans_add_sync", result);
            // The redot message has no payload; its branch in callback does not read jsonData.
            GartaLioCallback.MockCallback("withdraw_redot", null);
        }

        public int GetBeansAmount()
        {
            SyncLocalUserAmount();
            return _userAmount.Value;
        }

        /// <summary>
        /// 获取红包悬浮奖励数据
        /// </summary>
        public XSRedPacketRewardConfig GetRedPacketRewardConfig(int sourceId)
        {
            // The float source is capped at three outstanding floating red packets. A fourth
            // request returns null until one is claimed through GetRedPacketReward.
            if (sourceId == XSRedPacketSourceIds.Float)
            {
                if (_floatRedPacketRewardConfigs.Count < 3)
                {
                    // A probability of 1 always yields an offer, so the list never holds null.
                    var redPacketRewardConfig = XSRedPacketRewardConfig.MockRandom(sourceId, 1);
                    _floatRedPacketRewardConfigs.Add(redPacketRewardConfig);
                    return redPacketRewardConfig;
                }
            }
            else if (sourceId == XSRedPacketSourceIds.Level)
            {
                // Level offers appear about half the time and Pintu offers about one time in ten;
                // Airdrop, Cd and Lucky always appear, the last two through MockRandom's default
                // probability of 1.
                return XSRedPacketRewardConfig.MockRandom(sourceId, 0.5f);
            }
            else if (sourceId == XSRedPacketSourceIds.Pintu)
            {
                return XSRedPacketRewardConfig.MockRandom(sourceId, 0.1f);
            }
            else if (sourceId == XSRedPacketSourceIds.Airdrop)
            {
                return XSRedPacketRewardConfig.MockRandom(sourceId, 1f);
            }
            else if (sourceId == XSRedPacketSourceIds.Cd)
            {
                return XSRedPacketRewardConfig.MockRandom(sourceId);
            }
            else if (sourceId == XSRedPacketSourceIds.Lucky)
            {
                return XSRedPacketRewardConfig.MockRandom(sourceId);
            }
            // Unknown source ids, and the float source at its cap, give null; callers must treat
            // null as "no red packet".
            return null;
        }


        public void GetRedPacketReward(string configId, bool playVideo)
        {
            // The break right after Remove stops the loop before the enumerator advances, which
            // List would reject once modified. An id that is not in the list, such as a non-float
            // offer, removes nothing but is still rewarded below.
            foreach (var redPacketRewardConfig in _floatRedPacketRewardConfigs)
            {
                if (redPacketRewardConfig.configId.Equals(configId))
                {
                    _floatRedPacketRewardConfigs.Remove(redPacketRewardConfig);
                    break;
                }
            }

            // Every claim succeeds with a fixed reward of 100, whatever the id or the playVideo
            // flag.
            var result = new XSRedpacketGotResultData
            {
                code = 0,
                configId = configId,
                msg = "领取成功",
                reward = 100,
            };
            // Sent before the balance changes, so the redpacket_got handler runs before
            // beans_add_sync updates the saved amount.
            GartaLioCallback.MockCallback("redpacket_got", result);
            ModifyAndNotifyUserAmount(result.reward);
        }

        public void OnRedPacketClosed(string configId)
        {
            Debug.Log("GartaLioBusiApiMock.OnRedPacketClosed : " + configId);
        }

        public void OnRedPacketOpen(string configId)
        {
            Debug.Log("GartaLioBusiApiMock.OnRedPacketOpen : " + configId);
        }

        public TimeSpan GetAirFloatRewardCd()
        {
            // Short fixed cooldowns: 5 seconds for both air rewards and 20 for the cd reward.
            return TimeSpan.FromSeconds(5);
        }

        public TimeSpan GetAirdropRewardCd()
        {
            return TimeSpan.FromSeconds(5);
        }

        public TimeSpan GetCdRewardCd()
        {
            return TimeSpan.FromSeconds(20);
        }

        public XSWithdrawInfo GetWithdrawInfo()
        {
            // The integer Range excludes 10, so values 0 to 4 out of ten give Empty, and about
            // half of all calls see no options.
            if (UnityEngine.Random.Range(0, 10) < 5)
            {
                return XSWithdrawInfo.Empty;
            }
            // Returns the shared parsed object, so callers see residue counts already changed by
            // Withdraw.
            return WithdrawInfo;
        }

        public bool IsWithdrawRedotShow()
        {
            return true;
        }

        public void Withdraw(int id)
        {
            XSWithdrawResultData resultData = null;
            // Only the full list is searched; the split lists hold the same objects, so the
            // decrement also shows there.
            foreach (var withdrawConfig in WithdrawInfo.withdrawConfigs)
            {
                if (withdrawConfig.id == id)
                {
                    // Example: withdrawing id 11 lowers its residue from 2 to 1.
                    withdrawConfig.residue--;
                    resultData = new XSWithdrawResultData
                    {
                        code = 0,
                        msg = "成功",
                        refresh = true,
                    };
                    break;
                }
            }
            // An id not found among the options gets code 1, also with refresh set.
            if (resultData == null)
            {
                resultData = new XSWithdrawResultData
                {
                    code = 1,
                    msg = "提现配置不存在",
                    refresh = true,
                };
            }
            GartaLioCallback.MockCallback("withdraw", resultData);
        }

        public void GetWithdrawRecords()
        {
            // Sends the same parsed record list every time; withdrawals made in the mock are not
            // added to it.
            GartaLioCallback.MockCallback("withdraw_record", WithdrawRecordsResultData);
        }

        public bool IsWxBind()
        {
            return _isWxBind;
        }

        public void WxBind()
        {
            // Set before the message is sent, so a wxbind handler that calls IsWxBind sees true.
            // The flag lives only in memory and resets on each run.
            _isWxBind = true;
            var resultData = new XSWxBindResultData
            {
                code = 0,
                msg = "成功",
            };
            GartaLioCallback.MockCallback("wxbind", resultData);
        }

        public bool IsBonusShow()
        {
            // The bonus is always shown, with the fixed text amount below.
            return true;
        }

        public string GetBonusAmount()
        {
            return "88元";
        }

        public void ReportLevel(int level)
        {
            Debug.Log("GartaLioBusiApiMock.ReportLevel : " + level);
        }
    }
}
