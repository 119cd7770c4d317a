/*
 * Animates a reward dialog with one 0-to-1 value: Update moves it toward shown or hidden each
 * frame, and UpdateDisplay turns it into dim alpha, panel scale and panel alpha. Showing reports
 * the opening to BusiApi with the config id, and the open button asks BusiApi for the reward.
 * Closing fades out, reports the close, and the object deactivates itself once the value reaches
 * zero.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;
using Widgets;
using GARTALIO;
using GARTALIO.Entities;

namespace Dialogs.MoneyReward
{
    public class DialogMoneyReward : MonoBehaviour
    {
        public MainLogic mainLogic;

        private Image _imageDim;
        private Transform _objBackground;
        private Image _imageBackground;
        
        private bool _dialogShowing;
        private float _dialogShowingValue;

        private XSRedPacketRewardConfig _config;

        private void Awake()
        {
            _imageDim = transform.Find("Dim").GetComponent<Image>();
            _objBackground = transform.Find("Background");
            _imageBackground = _objBackground.GetComponent<Image>();
            
            UpdateDisplay();
        }

        private void Update()
        {
            if (_dialogShowing && Input.GetKeyDown(KeyCode.Escape))
            {
                OnBtnCloseClick();
            }
            
            // This is four units per second, so a full fade takes 0.25 s; at 60 fps a step is
            // about 0.067 and the change spans about 15 frames.
            float step = Time.deltaTime * 4;
            if (_dialogShowing)
            {
                _dialogShowingValue += step;
                if (_dialogShowingValue > 1)
                {
                    _dialogShowingValue = 1;
                }
            }
            else
            {
                _dialogShowingValue -= step;
                if (_dialogShowingValue < 0)
                {
                    _dialogShowingValue = 0;
                }
            }

            if (!_dialogShowing && _dialogShowingValue <= 0)
            {
                _dialogShowingValue = 0;
                gameObject.SetActive(false);
            }

            UpdateDisplay();
        }

        private void UpdateDisplay()
        {
            Color colorImageDim = _imageDim.color;
            // The dim tops out at alpha 0.6 when the value is 1, while the panel reaches full
            // opacity and full scale.
            colorImageDim.a = _dialogShowingValue * 0.6f;
            _imageDim.color = colorImageDim;
            _objBackground.localScale = Vector3.one * _dialogShowingValue;
            Color colorImageBackground = _imageBackground.color;
            colorImageBackground.a = _dialogShowingValue;
            _imageBackground.color = colorImageBackground;
        }

        public void ShowDialog(XSRedPacketRewardConfig config)
        {
            _config = config;
            // The value resets to zero only when the object was inactive; a dialog still fading
            // out keeps its current value and fades back in from there.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                _dialogShowingValue = 0;
            }

            if (!_dialogShowing)
            {
                _dialogShowing = true;
            }

            GartaLioClient.BusiApi.OnRedPacketOpen(_config.configId);
        }

        public void HideDialog(bool smooth)
        {
            if (_dialogShowing)
            {
                _dialogShowing = false;
            }

            // With smooth false the value jumps to zero, so the next Update deactivates the object
            // at once instead of fading.
            if (!smooth)
            {
                _dialogShowingValue = 0;
            }
        }

        public void OnBtnOpenAdClick()
        {
            SoundManager.Get().PlaySfxButton();

            GartaLioClient.BusiApi.GetRedPacketReward(_config.configId, true);
        }

        public void OnBtnCloseClick()
        {
            SoundManager.Get().PlaySfxButton();
            HideDialog(true);

            GartaLioClient.BusiApi.OnRedPacketClosed(_config.configId);
        }
    }
}
