/*
 * Shows one message: ShowText sizes the background to the text, then Update fades the toast in
 * while sliding it up, holds it for a display time, fades it out sliding back down, and hands it
 * back to its ToastManager. _state drives Update: 0 idle, 1 fading in, 2 fully shown, 3 fading
 * out. One non-repeating 0.2 second tween serves both fades and is reset at the start of each.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Widgets
{
    public class Toast : MonoBehaviour
    {
        /// <summary>
        /// Seconds spent fully shown in state 2; HoldText restarts this countdown.
        /// </summary>
        private const float DisplayTime = 2.0f;
        private ToastManager _toastManager;
        private RectTransform _rectTransform;

        private Image _imageBackground;
        private Text _textMessage;

        private Utils.PoorTween _tween;

        private int _state;

        /// <summary>
        /// Start lies moveDistance below the display position, and the toast reaches the display
        /// position at full alpha.
        /// </summary>
        private Vector3 _startPosition;
        private float _moveDistance;

        private float _currentDisplayTime;

        public static Toast Create(GameObject prefabToast, ToastManager toastManager)
        {
            var trToast = Instantiate(prefabToast, toastManager.transform).transform;
            trToast.name = "Toast";
            var toast = trToast.GetComponent<Toast>();
            toast._toastManager = toastManager;
            return toast;
        }

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _imageBackground = GetComponent<Image>();
            _textMessage = transform.Find("Text").GetComponent<Text>();
            gameObject.SetActive(false);

            _tween = new Utils.PoorTween(0.0f, 1.0f, 0.2f, false, Utils.PoorTween.RepeatMode.Normal);
        }

        public string Text()
        {
            return _textMessage.text;
        }

        public void ShowText(string text, Vector3 displayPosition, float moveDistance)
        {
            _textMessage.text = text;
            // The background is 40 units wider and taller than the text's preferred size.
            _rectTransform.sizeDelta = new Vector2(_textMessage.preferredWidth + 40, _textMessage.preferredHeight + 40);

            // For display position zero and distance 96, the toast starts at y -96 and rises to y
            // 0.
            _startPosition = displayPosition + Vector3.down * moveDistance;
            _moveDistance = moveDistance;
            _currentDisplayTime = DisplayTime;

            gameObject.SetActive(true);
            _rectTransform.localPosition = _startPosition;
            _state = 1;
            // Resetting lets a pooled or interrupted toast fade in from zero again.
            _tween.ResetCurrentTime();
        }

        public void HoldText()
        {
            // Only a fully shown toast is extended; calls during either fade are ignored.
            if (_state == 2)
            {
                _currentDisplayTime = DisplayTime;
            }
        }

        public void HideText()
        {
            // A second call during fade-out does not restart it; a call during fade-in jumps alpha
            // straight to 1, because state 3 uses one minus a freshly reset tween.
            if (_state == 1 || _state == 2)
            {
                _state = 3;
                _tween.ResetCurrentTime();
            }
        }

        private void Update()
        {
            switch (_state)
            {
                case 1:
                {
                    _tween.Update();
                    float currentAlpha = _tween.GetCurrentValue();
                    Color colorBackground = _imageBackground.color;
                    colorBackground.a = currentAlpha;
                    _imageBackground.color = colorBackground;
                    Color colorText = _textMessage.color;
                    colorText.a = currentAlpha;
                    _textMessage.color = colorText;
                    _rectTransform.localPosition = _startPosition + Vector3.up * _moveDistance * currentAlpha;
                    // The non-repeating tween clamps at its duration, so the value reaches exactly
                    // 1.0 and this test is met.
                    if (currentAlpha >= 1.0f)
                    {
                        _state = 2;
                    }
                }
                    break;
                case 2:
                {
                    _currentDisplayTime -= Time.deltaTime;
                    if (_currentDisplayTime <= 0.0f)
                    {
                        HideText();
                    }
                }
                    break;
                case 3:
                {
                    _tween.Update();
                    // Alpha runs from 1 down to 0, and the position slides back down to the start
                    // point as it does.
                    float currentAlpha = 1.0f - _tween.GetCurrentValue();
                    Color colorBackground = _imageBackground.color;
                    colorBackground.a = currentAlpha;
                    _imageBackground.color = colorBackground;
                    Color colorText = _textMessage.color;
                    colorText.a = currentAlpha;
                    _textMessage.color = colorText;
                    _rectTransform.localPosition = _startPosition + Vector3.up * _moveDistance * currentAlpha;
                    if (currentAlpha <= 0.0f)
                    {
                        _state = 0;
                        gameObject.SetActive(false);
                        // The toast recycles itself only after it is hidden, so pooled toasts are
                        // always inactive.
                        _toastManager.RecycleToast(this);
                    }
                }
                    break;
            }
        }
    }
}
