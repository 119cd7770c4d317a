/*
 * Spins the object about local z at 90 degrees per second while a ping-pong tween pulses its
 * uniform scale from 1.0 down to 0.8 and back, one second each way.
 */
using Utils;
using UnityEngine;

namespace Game
{
    public class BtnDailyDividendEffect : MonoBehaviour
    {
        private PoorTween _tween;

        private void Awake()
        {
            _tween = new PoorTween(1.0f, 0.8f, 1.0f, true, PoorTween.RepeatMode.PingPong);
        }

        private void Update()
        {
            var angles = transform.localEulerAngles;
            angles.z += 90 * Time.deltaTime;
            transform.localEulerAngles = angles;

            _tween.Update();
            transform.localScale = Vector3.one * _tween.GetCurrentValue();
        }
    }
}
