/*
 * Makes a UI Image twinkle by driving both its scale and its alpha from one PoorTween value every
 * frame. Awake builds the tween with randomized arguments, so several instances pulse out of step.
 * ResetEffect rewinds the tween and redraws at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Game
{
    /// <summary>
    /// 一个闪烁效果
    /// </summary>
    public class TwinkleEffect : MonoBehaviour
    {
        private Image _image;
        private PoorTween _tween;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _tween = new PoorTween(Random.Range(-0.5f, 0f), Random.Range(0.01f, 1.2f), Random.Range(0.5f, 2f), true, PoorTween.RepeatMode.PingPong);
            UpdateEffectDisplay();
        }

        private void Update()
        {
            _tween.Update();
            UpdateEffectDisplay();
        }

        /// <summary>
        /// 重置闪烁效果
        /// </summary>
        public void ResetEffect()
        {
            _tween.ResetCurrentTime();
            UpdateEffectDisplay();
        }

        /// <summary>
        /// 更新各种View效果
        /// </summary>
        private void UpdateEffectDisplay()
        {
            var value = _tween.GetCurrentValue();
            // A negative tween value is clamped to 0, so the scale is never flipped and the image
            // simply stays invisible for that stretch.
            if (value < 0) value = 0;
            
            // 缩放大小
            transform.localScale = Vector3.one * value;
            
            // 透明度
            var color = _image.color;
            color.a = value;
            _image.color = color;
        }
    }
}
