/*
 * Checks each red-packet source on the main screen: the cooldown button, floating rewards, the
 * treasure box and the lucky button. Each one opens the money reward dialog, whose ad button
 * claims the packet. The file also covers the daily dividend guide and the toast queue. The
 * constructor loads the scene, so every test starts from a fresh main screen. OpenRewardAndClaim
 * first asserts that the reward dialog is open, so a source that opened nothing fails at the
 * claim.
 */
using System.Collections.Generic;
using System.Linq;
using Entities;
using GARTALIO.Entities;
using Game;
using UnityEngine;
using Widgets;
using Xunit;

namespace Jigsaw.Tests
{
    /// <summary>
    /// Jobs 5, 6 and 9: red packets from each source, the daily dividend and the toast queue.
    /// </summary>
    public class RewardTests : GameTest
    {
        public RewardTests()
        {
            Player.LoadScene();
        }

        private List<string> ActiveToasts()
        {
            var manager = Find("ToastManager");
            // ToastManager may not exist before the first toast, which gives an empty list; only
            // active children count as shown toasts.
            return manager == null ? new List<string>() : Enumerable.Range(0, manager.transform.childCount)
                .Select(i => manager.transform.GetChild(i)).Where(t => t.gameObject.activeSelf)
                .Select(t => t.GetComponent<Toast>().Text()).ToList();
        }

        private void OpenRewardAndClaim()
        {
            Assert.NotNull(Find("DialogMoneyReward"));
            Assert.True(Player.Click("DialogMoneyReward/Background/BtnOpenAd"));
        }

        [Fact]
        public void CdRewardCountsDownThenClaimsShowsTheAmountAndFliesCoins()
        {
            Assert.True(Player.Click("BtnCdReward/Btn"));
            // A click before the countdown ends only toasts 倒计时结束可领取 (claimable when the countdown
            // ends) and opens no dialog.
            Assert.Equal(new[] { "倒计时结束可领取" }, ActiveToasts());
            Assert.Null(Find("DialogMoneyReward"));

            // Twenty seconds passes the 00:19 start, so the counter reads 可领取 (claimable).
            Player.Wait(20);
            Assert.Equal("可领取", TextOf("BtnCdReward/Btn/Counter"));
            Assert.True(Player.Click("BtnCdReward/Btn"));
            OpenRewardAndClaim();

            // The claim credits 100 to the withdraw bar, and the counter restarts at 00:19.
            Assert.Equal("100", TextOf("WithdrawBar/Text"));
            Assert.Equal("红包币：x100", TextOf("DialogMoneyReceived/MoneyAmount"));
            Assert.Equal("00:19", TextOf("BtnCdReward/Btn/Counter"));
            Assert.True(Player.Click("DialogMoneyReceived/BtnClose"));
            Assert.Null(Find("DialogMoneyReceived"));
            // Closing the received dialog spawns ten coin effects, and all of them are expected to
            // finish within three seconds.
            Assert.Equal(10, Find("MoneyReceivedEffectLayer").transform.childCount);
            Assert.True(WaitUntil(() => Find("MoneyReceivedEffectLayer").transform.childCount == 0, 3));
        }

        [Fact]
        public void FloatRewardsComeEveryFiveSecondsAtMostThreeAndHideWhenClaimed()
        {
            // The first float appears just after five seconds; twenty seconds later three are
            // active, the cap the test name gives.
            Player.Wait(5.1f);
            Assert.NotNull(Find("FloatRewardLayer/Float0"));
            Assert.Null(Find("FloatRewardLayer/Float1"));
            Player.Wait(20);
            Assert.Equal(3, Find("FloatRewardLayer").transform.Children().Count(t => t.gameObject.activeSelf));

            Assert.True(Player.Click("FloatRewardLayer/Float1"));
            OpenRewardAndClaim();
            // Claiming Float1 hides only that float; the other two stay.
            Assert.Null(Find("FloatRewardLayer/Float1"));
            Assert.NotNull(Find("FloatRewardLayer/Float0"));
            Assert.NotNull(Find("FloatRewardLayer/Float2"));
        }

        [Fact]
        public void TreasureBoxFliesOutMovesAndGoesBackWhenClaimed()
        {
            var box = Find("TreasureBoxLayer/BtnBase").transform;
            var start = box.position;
            // The box holds still for 4.9 seconds and has moved by 6.9 seconds.
            Player.Wait(4.9f);
            Assert.Equal(start, box.position);
            Player.Wait(2);
            Assert.NotEqual(start, box.position);

            Assert.True(Player.Click("TreasureBoxLayer/BtnBase/Btn"));
            OpenRewardAndClaim();
            Assert.Equal(start, box.position);
        }

        [Fact]
        public void LuckyButtonOffersAPacket()
        {
            Assert.True(Player.Click("BtnLuckyReward"));
            OpenRewardAndClaim();
            Assert.Equal("100", TextOf("WithdrawBar/Text"));
        }

        [Fact]
        public void DailyDividendGuideShowsFromLevelTwoUntilTheFirstClickWhichOpensTheBonusPage()
        {
            Assert.Null(Find("BtnDailyDividend/Guide"));
            // Solving level 1 makes the saved level 2, and from level 2 on the guide shows.
            SolveLevel();
            Assert.NotNull(Find("BtnDailyDividend/Guide"));

            Assert.True(Player.Click("BtnDailyDividend/Btn"));
            Assert.Null(Find("BtnDailyDividend/Guide"));
            Assert.Contains("\"displayGuideDailyDividendDone\":true", PlayerPrefs.GetString("game-data"));
            Assert.Contains("GartaLioCoreApiMock.StartLocalPage : com.xstone.android.sdk.DailyBonusActivity", Log.ToString());
        }

        [Fact]
        public void ClaimResetsOnlyTheSourceThatIssuedThePacketAndAFailedClaimToasts()
        {
            // Both buttons are clicked before a single claim; the counter still reading 可领取 shows
            // the claim did not reset the cooldown source.
            Player.Wait(20);
            Assert.True(Player.Click("BtnCdReward/Btn"));
            Assert.True(Player.Click("BtnLuckyReward"));
            OpenRewardAndClaim();
            Assert.Equal("可领取", TextOf("BtnCdReward/Btn/Counter"));

            // A failure code toasts its message, leaves the counter alone and keeps the 100 from
            // the earlier claim.
            Scene<MainLogic>().HandleRedpacketGotResultData(new XSRedpacketGotResultData { code = 1, msg = "领取失败" });
            Assert.Contains("领取失败", ActiveToasts());
            Assert.Equal("可领取", TextOf("BtnCdReward/Btn/Counter"));
            Assert.Equal(100, UserData.Get().amount);
        }

        [Fact]
        public void ToastsShowOneAtATimeInOrder()
        {
            ToastManager.Get().ShowText("a");
            ToastManager.Get().ShowText("b");
            ToastManager.Get().ShowText("c");
            Player.Frame();
            // Three queued toasts show one at a time: a stays for at least 0.7 seconds, b follows
            // within 0.2 seconds, and a is gone within 0.3 seconds more.
            Assert.Equal(new[] { "a" }, ActiveToasts());

            Player.Wait(0.7f);
            Assert.Equal(new[] { "a" }, ActiveToasts());
            Assert.True(WaitUntil(() => ActiveToasts().Contains("b"), 0.2f));
            Assert.True(WaitUntil(() => ActiveToasts().SequenceEqual(new[] { "b" }), 0.3f));
            Assert.True(WaitUntil(() => ActiveToasts().SequenceEqual(new[] { "c" }), 1.2f));
        }
    }

    internal static class TransformExtension
    {
        public static IEnumerable<Transform> Children(this Transform transform)
        {
            // Yields the children in index order, so callers can count them or compare them as a
            // sequence.
            return Enumerable.Range(0, transform.childCount).Select(transform.GetChild);
        }
    }
}
