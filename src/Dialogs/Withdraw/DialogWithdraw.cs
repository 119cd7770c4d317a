/*
 * Shows the coin balance, a Wx binding button and two tabs of withdraw options, each tab backed by
 * a CashContent list. ShowDialog fetches withdraw info from BusiApi and rebuilds both lists. The
 * selected list reports its chosen config through OnWithdrawConfigChanged, and the cash button
 * sends that config's id. Results of withdraw, records and Wx binding calls arrive through the
 * Handle methods, which toast the outcome; all but the records handler then reload the lists while
 * keeping the current selection.
 */
using Entities;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Widgets;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class DialogWithdraw : MonoBehaviour
    {
        public MainLogic mainLogic;

        private Text _textAmountCoin;
        private Text _textAmountRMB;
        private Button _btnBindWx;
        private Text _textBindWx;
        private Transform _objCashTabBar;
        private Transform _objCashArrowBar;
        private Transform _objCashContentBar;
        public Color colorCashTabTextActivated;
        public Color colorCashTabTextNormal;
        public Sprite sprCashTabBackgroundActivated;
        public Sprite sprCashTabBackgroundNormal;
        /// <summary>
        /// This stays -1 until a tab is chosen; it is not reset on hide, so it carries over to the
        /// next ShowDialog.
        /// </summary>
        private int _currentSelectedTab = -1;
        private Button _btnCash;
        private DialogWithdrawRecords _dialogWithdrawRecords;
        private XSWithdrawInfo _withdrawInfo;
        /// <summary>
        /// Config that the cash button withdraws; null disables the button.
        /// </summary>
        private XSWithdrawConfig _currentWithdrawConfig;

        private void Awake()
        {
            _textAmountCoin = transform.Find("Background/AmountBar/TextCoin").GetComponent<Text>();
            _textAmountRMB = transform.Find("Background/AmountBar/TextRMB").GetComponent<Text>();
            _btnBindWx = transform.Find("Background/BtnBindWx").GetComponent<Button>();
            _textBindWx = transform.Find("Background/BtnBindWx/Text").GetComponent<Text>();
            _objCashTabBar = transform.Find("Background/CashTabBar");
            _objCashArrowBar = transform.Find("Background/CashBar/ArrowBar");
            _objCashContentBar = transform.Find("Background/CashBar/ContentBar");
            _btnCash = transform.Find("Background/BtnCash").GetComponent<Button>();
            _dialogWithdrawRecords = transform.Find("DialogWithdrawRecords").GetComponent<DialogWithdrawRecords>();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape closes the records dialog first when it is open, so closing the withdraw
                // dialog needs a second press.
                if (_dialogWithdrawRecords.gameObject.activeSelf)
                {
                    _dialogWithdrawRecords.OnBtnCloseClick();
                }
                else
                {
                    OnBtnCloseClick();
                }
            }

            UpdateStep();
        }

        private void UpdateDisplay(bool refresh)
        {
            bool isWxBind = GartaLioClient.BusiApi.IsWxBind();
            _btnBindWx.interactable = !isWxBind;
            _textBindWx.text = isWxBind ? "已绑定" : "绑微信";

            // Child 0 of the content bar holds the mode 1 list of newUser configs, and child 1
            // holds the mode 2 list of noLimit configs.
            _objCashContentBar.GetChild(0).GetComponent<CashContent>().SetupData(this, refresh, 1, _withdrawInfo.newUserWithdrawConfigs);
            _objCashContentBar.GetChild(1).GetComponent<CashContent>().SetupData(this, refresh, 2, _withdrawInfo.noLimitWithdrawConfigs);
        }

        private void UpdateStep()
        {
            UserData userData = UserData.Get();
            _textAmountCoin.text = userData.amount.ToString();
            // Runs every frame from Update; amount is divided by 10000 and shown with two
            // decimals, so 12345 becomes 1.23.
            _textAmountRMB.text = "约：" + (userData.amount / 10000f).ToString("#0.00") + "元";
        }

        private void ReloadDisplay(bool refresh)
        {
            // Withdraw info is fetched again on each reload rather than kept from the first show.
            _withdrawInfo = GartaLioClient.BusiApi.GetWithdrawInfo();
            UpdateDisplay(refresh);
            UpdateStep();
            // A first show selects tab 0, which makes that list report its config. A refresh
            // leaves the tab as it is and only re-asks tab 0's list to report, since its selection
            // may have moved to another option with residue.
            if (!refresh)
            {
                OnTabSelected(0);
            }
            else
            {
                if (_currentSelectedTab == 0)
                {
                    _objCashContentBar.GetChild(0).GetComponent<CashContent>().NotifyDialogWithdrawConfigChanged();
                }
            }
        }

        public void OnWithdrawConfigChanged(XSWithdrawConfig withdrawConfig)
        {
            _currentWithdrawConfig = withdrawConfig;
            _btnCash.interactable = _currentWithdrawConfig != null;
        }

        /// <summary>
        /// 提现结果。
        /// </summary>
        /// <param name="data">提现结果信息。</param>
        public void HandleWithdrawResult(XSWithdrawResultData data)
        {
            // Results that arrive while the dialog is hidden are dropped without a toast or
            // reload.
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (data.code == 0)
            {
                ToastManager.Get().ShowText("提现成功");
                SoundManager.Get().PlaySfxSpend();
            }
            else
            {
                ToastManager.Get().ShowText(data.msg);
                SoundManager.Get().PlaySfxFail();
            }
            
            // Reloads with refresh true, so the selected tab and option stay put unless the option
            // ran out of residue.
            ReloadDisplay(true);
        }

        /// <summary>
        /// 获取到提现记录。
        /// </summary>
        /// <param name="data">提现记录信息。</param>
        public void HandleWithdrawRecordsResult(XSWithdrawRecordsResultData data)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (data.code == 0)
            {
                _dialogWithdrawRecords.ShowDialog(data.data);
            }
            else
            {
                ToastManager.Get().ShowText(data.msg);
            }
        }

        /// <summary>
        /// 收到微信绑定结果。
        /// </summary>
        /// <param name="data">微信绑定数据。</param>
        public void HandleWxBindResult(XSWxBindResultData data)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            if (data.code == 0)
            {
                ToastManager.Get().ShowText("微信绑定成功");
                SoundManager.Get().PlaySfxSuccess();
            }
            else
            {
                ToastManager.Get().ShowText(data.msg);
                SoundManager.Get().PlaySfxFail();
            }

            ReloadDisplay(true);
        }

        public void ShowDialog()
        {
            gameObject.SetActive(true);
            // The records dialog is hidden on each show, so the withdraw screen opens without it
            // on top.
            _dialogWithdrawRecords.HideDialog();
            ReloadDisplay(false);
        }

        public void HideDialog()
        {
            _dialogWithdrawRecords.HideDialog();
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            SoundManager.Get().PlaySfxButton();
            HideDialog();
            // Reports the close to AdApi with the CloseDialogWithdraw source value.
            GartaLioClient.AdApi.OnGameWindowClose(XSSource.CloseDialogWithdraw);
        }

        public void OnBtnRecordsClick()
        {
            SoundManager.Get().PlaySfxButton();
            GartaLioClient.BusiApi.GetWithdrawRecords();
        }

        public void OnBtnWxBindClick()
        {
            SoundManager.Get().PlaySfxButton();
            GartaLioClient.BusiApi.WxBind();
        }

        public void OnTabSelected(int position)
        {
            SoundManager.Get().PlaySfxButton();

            // The sound plays before this check, so clicking the tab that is already selected
            // still sounds but changes nothing. The same check makes ReloadDisplay(false) skip the
            // tab setup when tab 0 was left selected.
            if (_currentSelectedTab == position)
            {
                return;
            }

            _currentSelectedTab = position;

            // Assumes two tabs: the tab bar, arrow bar and content bar each need children 0 and 1
            // in matching order. Each list is told whether it is selected, and only the selected
            // one reports its config.
            for (int i = 0; i < 2; i++)
            {
                Transform trTab = _objCashTabBar.GetChild(i);
                trTab.GetComponent<Image>().sprite =
                    i == _currentSelectedTab ? sprCashTabBackgroundActivated : sprCashTabBackgroundNormal;
                trTab.Find("Text").GetComponent<Text>().color =
                    i == _currentSelectedTab ? colorCashTabTextActivated : colorCashTabTextNormal;
                _objCashArrowBar.GetChild(i).gameObject.SetActive(i == _currentSelectedTab);

                Transform trContentChild = _objCashContentBar.GetChild(i);
                trContentChild.gameObject.SetActive(i == _currentSelectedTab);

                trContentChild.GetComponent<CashContent>().OnContentSelected(i == _currentSelectedTab);
            }
        }

        public void OnBtnCashClick()
        {
            SoundManager.Get().PlaySfxButton();

            // Without a chosen config, the click only plays the sound.
            if (_currentWithdrawConfig != null)
            {
                GartaLioClient.BusiApi.Withdraw(_currentWithdrawConfig.id);
            }
        }
    }
}
