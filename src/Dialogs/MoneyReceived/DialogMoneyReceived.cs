/*
 * Displays a received amount; once dismissed by button or Escape, it hides itself and passes that
 * amount with the MoneyIcon transform to MainLogic to play its effects.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using Widgets;

namespace Dialogs.MoneyReceived
{
    public class DialogMoneyReceived : MonoBehaviour
    {
        public MainLogic mainLogic;

        private Text _textAmount;
        /// <summary>
        /// Kept from ShowDialog so the close handler can pass the same amount on.
        /// </summary>
        private int _amount;
        private Transform _objMoneyIcon;

        private void Awake()
        {
            _objMoneyIcon = transform.Find("MoneyIcon");
            _textAmount = transform.Find("MoneyAmount").GetComponent<Text>();
        }

        private void Update()
        {
            // Update runs only while this object is active, so Escape closes the dialog only while
            // it is shown.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBtnCloseClick();
            }
        }

        public void ShowDialog(int amount)
        {
            gameObject.SetActive(true);
            _amount = amount;
            _textAmount.text = "红包币：x" + amount;
        }

        public void HideDialog()
        {
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            SoundManager.Get().PlaySfxButton();
            HideDialog();
            mainLogic.PlayMoneyReceivedEffects(_amount, _objMoneyIcon);
        }
    }
}
