/*
 * Shows a message with a single close button whose label the caller chooses. Closing it hides the
 * dialog and then asks MainLogic to check and move on to the next level.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using Widgets;

namespace Dialogs.GameDataNetworkError
{
    public class DialogGameDataNetworkError : MonoBehaviour
    {
        public MainLogic mainLogic;

        private Text _textMessage;
        private Text _textBtnClose;

        private void Awake()
        {
            _textMessage = transform.Find("Background/Message").GetComponent<Text>();
            _textBtnClose = transform.Find("Background/BtnClose/Text").GetComponent<Text>();
        }

        public void ShowDialog(string message, string btnText)
        {
            // Activating first lets Awake run on the first show, so the cached Text fields exist
            // before they are written.
            gameObject.SetActive(true);
            _textMessage.text = message;
            _textBtnClose.text = btnText;
        }

        public void HideDialog()
        {
            gameObject.SetActive(false);
        }

        public void OnBtnCloseClick()
        {
            SoundManager.Get().PlaySfxButton();
            HideDialog();
            mainLogic.CheckAndGoNextLevel();
        }
    }
}
