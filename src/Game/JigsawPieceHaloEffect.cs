/*
 * Plays a halo burst. PlayEffect resets the tween's time, and each frame the tween's value
 * enlarges this object and fades the halo image in and then out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class JigsawPieceHaloEffect : MonoBehaviour
    {
        private Transform _objHalo;
        private Image _imageHalo;
        private Utils.PoorTween _tweenHalo;

        private void Awake()
        {
            _objHalo = transform.Find("Halo");
            _imageHalo = _objHalo.GetComponent<Image>();
            _tweenHalo = new Utils.PoorTween(0, 0.5f, 0.4f, false, Utils.PoorTween.RepeatMode.Normal);
            _tweenHalo.SetCurrentTimeFinished();
        }
        
        public void PlayEffect()
        {
            _tweenHalo.ResetCurrentTime();
        }

        // Update is called once per frame
        void Update()
        {
            _tweenHalo.Update();
            float alpha = _tweenHalo.GetCurrentValue();
            
            transform.localScale = Vector3.one * (1 + alpha * 0.5f);

            float imageAlpha;
            // The fade peaks at a value of 0.25: a value of 0.1 gives alpha 0.2 and scale 1.05,
            // and 0.4 gives alpha 0.2 and scale 1.2.
            if (alpha < 0.25f)
            {
                imageAlpha = alpha * 2;
            }
            else
            {
                imageAlpha = (0.5f - alpha) * 2;
            }
            var color = _imageHalo.color;
            color.a = imageAlpha;
            _imageHalo.color = color;
        }
    }
}
