/*
 * Sways a guide marker side to side: each frame it sets its position to the start point plus up to
 * 10 units along its right axis, one sweep every 0.2 seconds.
 */
using Utils;
using UnityEngine;

namespace Game
{
    public class GUITargetGuide : MonoBehaviour
    {
        private Vector3 _rawPosition;
        private PoorTween _tween;

        private void Awake()
        {
            _rawPosition = transform.localPosition;
            _tween = new PoorTween(-10.0f, 10.0f, 0.2f, true, PoorTween.RepeatMode.PingPong);
        }

        private void Update()
        {
            _tween.Update();
            transform.localPosition = _rawPosition + transform.right * _tween.GetCurrentValue();
        }
    }
}
