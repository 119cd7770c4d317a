/*
 * Opens the withdraw dialog from the withdraw bar and checks its balance text, WeChat binding,
 * tier tabs, selection, withdrawal and records. It then feeds JSON strings to
 * GartaLioCallback.callback to see how each action is routed. The constructor loads the scene for
 * every test. Some tests call CashContent.SetupData or DialogWithdrawRecords.ShowDialog directly
 * with built lists, to reach cases the screen alone does not produce. Results are read from sprite
 * names, texts, toasts and the saved user-data pref.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dialogs.Withdraw;
using Entities;
using GARTALIO;
using GARTALIO.Entities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jigsaw.Tests
{
    /// <summary>
    /// Jobs 7 and 8: the withdraw screen with its tiers and records, and the SDK's results routed
    /// by GartaLioCallback.
    /// </summary>
    public class WithdrawTests : GameTest
    {
        /// <summary>
        /// The first tab's content; its rows are found by clone name plus an index in brackets.
        /// </summary>
        private const string Content0 = "ContentBar/Content0";

        public WithdrawTests()
        {
            Player.LoadScene();
        }

        /// <summary>
        /// The mock gives empty info half the time: opens the screen again until tiers are listed.
        /// </summary>
        private void OpenWithTiers()
        {
            // Gives up after 30 tries. The close click is not asserted because the dialog may not
            // be open at that point.
            for (var i = 0; i < 30 && Find(Content0 + "/CashChild(Clone)[0]") == null; i++)
            {
                Player.Click("DialogWithdraw/Background/BtnClose");
                Assert.True(Player.Click("WithdrawBar/Btn"));
            }
            Assert.NotNull(Find(Content0 + "/CashChild(Clone)[0]"));
        }

        private static string SpriteOf(string path)
        {
            return Find(path).GetComponent<Image>().sprite.name;
        }

        private static XSWithdrawConfig Tier(int id, int residue, int type = 1)
        {
            // The balance text is just the id, and the type defaults to 1, matching the mode the
            // tests pass.
            return new XSWithdrawConfig { id = id, balance = id.ToString(), residue = residue, type = type };
        }

        [Fact]
        public void WithdrawScreenShowsBalanceBindsListsTiersWithdrawsShowsRecordsAndCloses()
        {
            UserData.Get().amount = 12345;
            Assert.True(Player.Click("WithdrawBar/Btn"));
            Assert.Null(Find("WithdrawBar/Btn/Dot"));
            Assert.Equal("12345", TextOf("AmountBar/TextCoin"));
            // 12345 coins read as 约：1.23元 (about 1.23 yuan), which matches 12345 / 10000 shown to
            // two decimals.
            Assert.Equal("约：1.23元", TextOf("AmountBar/TextRMB"));

            Assert.True(Player.Click("BtnBindWx"));
            Assert.Equal("微信绑定成功", Toasts().Last());
            Assert.Equal("已绑定", TextOf("BtnBindWx/Text"));
            // Once bound, the button no longer takes clicks, so Click returns false.
            Assert.False(Player.Click("BtnBindWx"));

            OpenWithTiers();
            // Tab 0 lists six tiers; switching to Tab1 removes Content0 and shows Content1, whose
            // first tier reads 300.
            Assert.Equal(6, Find(Content0).transform.childCount);
            Assert.True(Player.Click("CashTabBar/Tab1"));
            Assert.Null(Find(Content0));
            Assert.Equal("300", TextOf("ContentBar/Content1/CashChild(Clone)[0]/Background/TextAmount"));
            Assert.True(Player.Click("CashTabBar/Tab0"));

            Assert.True(Player.Click(Content0 + "/CashChild(Clone)[1]/Background"));
            Assert.Equal("cashActivated", SpriteOf(Content0 + "/CashChild(Clone)[1]/Background"));
            Assert.Equal("cashNormal", SpriteOf(Content0 + "/CashChild(Clone)[0]/Background"));
            // Reflection reads the private static WithdrawInfo from the BusiApi object's type, so
            // the residue of tier 11 can be compared before and after.
            var info = (XSWithdrawInfo)GartaLioClient.BusiApi.GetType().GetField("WithdrawInfo", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var residue = info.withdrawConfigs.Single(c => c.id == 11).residue;
            Assert.True(Player.Click("BtnCash"));
            Assert.Equal("提现成功", Toasts().Last());
            // A withdrawal lowers the residue of the selected tier, id 11, by one.
            Assert.Equal(residue - 1, info.withdrawConfigs.Single(c => c.id == 11).residue);
            // Null configs in the JSON still give an empty newUserWithdrawConfigs list rather than
            // null.
            Assert.Empty(XSWithdrawInfo.FromJson("{\"withdrawConfigs\":null}").newUserWithdrawConfigs);

            Assert.True(Player.Click("BtnRecords"));
            var rows = Find("DialogWithdrawRecords/List/Viewport/Content").transform;
            Assert.Equal(4, rows.childCount);
            Assert.Equal("statusPass", rows.GetChild(0).Find("Background/Status").GetComponent<Image>().sprite.name);

            // The first Escape closes only the records dialog; the second closes the withdraw
            // dialog and logs the window close.
            Player.PressKey(KeyCode.Escape);
            Assert.Null(Find("DialogWithdrawRecords"));
            Assert.NotNull(Find("DialogWithdraw"));
            Player.PressKey(KeyCode.Escape);
            Assert.Null(Find("DialogWithdraw"));
            Assert.Contains("GartaLioAdApiMock.OnGameWindowClose", Log.ToString());
        }
    
        [Fact]
        public void CashContentModeOneSelectsTheFirstTierWithResidueAndKeepsThePositionOnRefresh()
        {
            Assert.True(Player.Click("WithdrawBar/Btn"));
            var dialog = Scene<DialogWithdraw>();
            var content = Find(Content0).GetComponent<CashContent>();

            // In mode 1 the first tier with residue is selected (id 3, row 2); tiers at zero
            // residue are disabled and read 明日再来 (come again tomorrow).
            content.SetupData(dialog, false, 1, new List<XSWithdrawConfig> { Tier(1, 0), Tier(2, 0), Tier(3, 3) });
            Assert.Equal("cashActivated", SpriteOf(Content0 + "/CashChild(Clone)[2]/Background"));
            Assert.False(Find(Content0 + "/CashChild(Clone)[0]/Background").GetComponent<Button>().interactable);
            Assert.Equal("明日再来", TextOf(Content0 + "/CashChild(Clone)[0]/Background/TextCount"));

            // None with residue: nothing is selected and the cash button is disabled.
            content.SetupData(dialog, false, 1, new List<XSWithdrawConfig> { Tier(1, 0), Tier(2, 0), Tier(3, 0) });
            // Once the dialog is notified, with no tier selected its cash button is expected to be
            // disabled.
            content.NotifyDialogWithdrawConfigChanged();
            Assert.All(Enumerable.Range(0, 3), i => Assert.Equal("cashNormal", SpriteOf(Content0 + "/CashChild(Clone)[" + i + "]/Background")));
            Assert.False(Find("Background/BtnCash").GetComponent<Button>().interactable);

            content.SetupData(dialog, false, 1, new List<XSWithdrawConfig> { Tier(1, 2), Tier(2, 2), Tier(3, 2) });
            Assert.True(Player.Click(Content0 + "/CashChild(Clone)[1]/Background"));
            // With true as the second argument, the row-1 selection survives a one-row list and is
            // active again when three rows return.
            content.SetupData(dialog, true, 1, new List<XSWithdrawConfig> { Tier(1, 2) });
            Assert.Null(Find(Content0 + "/CashChild(Clone)[1]"));
            // Rows hidden by a shorter list come back with a longer one, and the position stays.
            content.SetupData(dialog, true, 1, new List<XSWithdrawConfig> { Tier(1, 2), Tier(2, 2), Tier(3, 2) });
            Assert.Equal("cashActivated", SpriteOf(Content0 + "/CashChild(Clone)[1]/Background"));
            Assert.NotNull(Find(Content0 + "/CashChild(Clone)[2]"));
        }

        [Fact]
        public void RecordsReuseTheirRowsAndRemoveTheSurplus()
        {
            Assert.True(Player.Click("WithdrawBar/Btn"));
            // The records dialog is found as a child of DialogWithdraw before it is shown.
            var records = Find("DialogWithdraw").transform.Find("DialogWithdrawRecords").GetComponent<DialogWithdrawRecords>();
            var content = records.transform.Find("List/Viewport/Content");
            var four = Enumerable.Range(0, 4).Select(i => new XSWithdrawRecord { date = "d" + i, amount = i, status = i }).ToList();

            records.ShowDialog(four);
            var firstRow = content.GetChild(0);
            // Status 0 and 3 show statusDoing, 1 statusPass and 2 statusRefuse; amount i reads i元.
            Assert.Equal(new[] { "statusDoing", "statusPass", "statusRefuse", "statusDoing" },
                         content.Children().Select(row => row.Find("Background/Status").GetComponent<Image>().sprite.name));
            Assert.Equal("1元", content.GetChild(1).Find("Background/Amount").GetComponent<Text>().text);
            // Four rows give a height of 480 and two give 240, so 120 per row.
            Assert.Equal(480, ((RectTransform)content).sizeDelta.y);

            records.ShowDialog(four.GetRange(0, 2));
            // Children are counted only after a frame, since the surplus rows are expected to be
            // gone by then rather than straight after ShowDialog.
            Player.Frame();
            Assert.Equal(2, content.childCount);
            // The first row is the same object as before, so the rows are reused, not rebuilt.
            Assert.Same(firstRow, content.GetChild(0));
            Assert.Equal(240, ((RectTransform)content).sizeDelta.y);

            records.ShowDialog(new List<XSWithdrawRecord>());
            Player.Frame();
            Assert.Equal(0, content.childCount);
        }

        [Fact]
        public void CallbackRoutesEachActionAndDropsWithdrawResultsWhileTheScreenIsClosed()
        {
            var callback = Scene<GartaLioCallback>();
            // ad_error toasts a fixed message (video failed to load, retry later), while toast
            // shows the msg it carries.
            callback.callback("{\"action\":\"ad_error\"}");
            callback.callback("{\"action\":\"toast\",\"jsonData\":{\"msg\":\"hello\"}}");
            Assert.Equal(new[] { "视频加载失败，请稍后重试", "hello" }, Toasts());

            // beans_add_sync sets the amount to userAmount (105) instead of adding addAmount, and
            // saves it to the user-data pref.
            callback.callback("{\"action\":\"beans_add_sync\",\"jsonData\":{\"addAmount\":5,\"userAmount\":105}}");
            Assert.Equal(105, UserData.Get().amount);
            Assert.Contains("\"amount\":105", PlayerPrefs.GetString("user-data"));

            Assert.True(Player.Click("WithdrawBar/Btn"));
            // The dialog is closed before the redot action, so the dot that opening the screen
            // cleared comes back.
            Assert.True(Player.Click("DialogWithdraw/Background/BtnClose"));
            callback.callback("{\"action\":\"withdraw_redot\"}");
            Assert.NotNull(Find("WithdrawBar/Btn/Dot"));

            // A redpacket_got with code 0 opens the received dialog showing its reward of 30.
            callback.callback("{\"action\":\"redpacket_got\",\"jsonData\":{\"code\":0,\"configId\":\"x\",\"reward\":30}}");
            Assert.Equal("红包币：x30", TextOf("DialogMoneyReceived/MoneyAmount"));

            callback.callback("{\"action\":\"withdraw\",\"jsonData\":{\"code\":1,\"msg\":\"w\"}}");
            callback.callback("{\"action\":\"wxbind\",\"jsonData\":{\"code\":1,\"msg\":\"b\"}}");
            callback.callback("{\"action\":\"withdraw_record\",\"jsonData\":{\"code\":0,\"data\":[]}}");
            // With the screen closed, the withdraw, wxbind and withdraw_record results are
            // dropped: no new toasts and no records dialog.
            Assert.Equal(2, Toasts().Count);
            Assert.Null(Find("DialogWithdrawRecords"));

            Assert.True(Player.Click("WithdrawBar/Btn"));
            callback.callback("{\"action\":\"withdraw\",\"jsonData\":{\"code\":1,\"msg\":\"w\"}}");
            callback.callback("{\"action\":\"wxbind\",\"jsonData\":{\"code\":1,\"msg\":\"b\"}}");
            callback.callback("{\"action\":\"withdraw_record\",\"jsonData\":{\"code\":2,\"msg\":\"r\"}}");
            // With the screen open, each failure toasts its msg in arrival order.
            Assert.Equal(new[] { "w", "b", "r" }, Toasts().Skip(2));
            callback.callback("{\"action\":\"withdraw_record\",\"jsonData\":{\"code\":0,\"data\":[{\"status\":2}]}}");
            // A code-0 record list with one entry shows one row.
            Assert.Equal(1, Find("DialogWithdrawRecords/List/Viewport/Content").transform.childCount);
        }
}
}
