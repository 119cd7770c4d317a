/*
 * Represents one selectable withdraw option inside a CashContent list. SetupData stores its
 * config, position and enabled flag and fills the texts, and SetTabSelected swaps the background
 * by selection and config type. A background click reports the position back to the owning
 * CashContent.
 */
using UnityEngine;
using UnityEngine.UI;
using Widgets;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class CashChild : MonoBehaviour
    {
        private Button _button;
        private Image _imgBackground;
        private Text _textAmount;
        private Text _textCount;
        public Sprite sprCashChildBackgroundActivated;
        public Sprite sprCashChildBackgroundActivated2;
        public Sprite sprCashChildBackgroundNormal;
        public Sprite sprCashChildBackgroundNormal2;
        private bool _childSelected;
        private CashContent _cashContent;
        private XSWithdrawConfig _config;
        private bool _configEnabled;
        private int _childPosition;

        private void Awake()
        {
            Transform trBackground = transform.Find("Background");
            _button = trBackground.GetComponent<Button>();
            _imgBackground = trBackground.GetComponent<Image>();
            _textAmount = trBackground.Find("TextAmount").GetComponent<Text>();
            _textCount = trBackground.Find("TextCount").GetComponent<Text>();
        }

        public void SetupData(CashContent cashContent, int childPosition, XSWithdrawConfig config,
            bool configEnabled)
        {
            _cashContent = cashContent;
            _childPosition = childPosition;
            _config = config;
            _configEnabled = configEnabled;
            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            _textAmount.text = _config.balance;
            // The remaining-count text shows when residue is positive or the child sits past the
            // second slot. For example, residue 0 at position 1 gets the alternate text, while
            // residue 0 at position 2 reads as a count of 0.
            if (_config.residue > 0 || _childPosition > 1)
            {
                _textCount.text = "剩余 " + _config.residue + " 次";
            }
            else
            {
                _textCount.text = "明日再来";
            }
            _button.interactable = _configEnabled;
        }

        public void SetTabSelected(bool childSelected)
        {
            _childSelected = childSelected;
            // Type 1 configs show the count text and use the first sprite pair; every other type
            // hides it and uses the second pair.
            _textCount.gameObject.SetActive(_config.type == 1);
            if (_childSelected)
            {
                _imgBackground.sprite = _config.type == 1 ? sprCashChildBackgroundActivated : sprCashChildBackgroundActivated2;
            }
            else
            {
                _imgBackground.sprite = _config.type == 1 ? sprCashChildBackgroundNormal : sprCashChildBackgroundNormal2;
            }
        }

        public void OnBtnBackgroundClick()
        {
            // Disabled options and the already selected one ignore clicks, so no sound plays and
            // CashContent is not notified twice.
            if (!_configEnabled || _childSelected)
            {
                return;
            }
            _cashContent.OnChildSelected(_childPosition);
            SoundManager.Get().PlaySfxButton();
        }
    }
}
