/*
 * Floating reward button: Awake records its anchored position, builds a ping-pong bob of plus or
 * minus 30 units whose period is drawn between 1.0 and 1.4 seconds per instance, and hides the
 * object. Update offsets the position vertically each frame, and a click opens the money reward
 * dialog with the assigned config.
 */
using Utils;
using UnityEngine;
using GARTALIO.Entities;

namespace Game
{
    public class FloatReward : MonoBehaviour
    {
        public MainLogic mainLogic;

        private RectTransform _rectTransform;
        private Vector3 _rawPosition;
        private PoorTween _tween;

        public XSRedPacketRewardConfig config;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _rawPosition = _rectTransform.anchoredPosition3D;
            _tween = new PoorTween(-30.0f, 30.0f, UnityEngine.Random.Range(1.0f, 1.4f), true,
                                   PoorTween.RepeatMode.PingPong);
            gameObject.SetActive(false);
        }

        private void Update()
        {
            _tween.Update();
            _rectTransform.anchoredPosition3D = _rawPosition + Vector3.up * _tween.GetCurrentValue();
        }

        public void OnBtnClick()
        {
            mainLogic.dialogMoneyReward.ShowDialog(config);
        }
    }
}
