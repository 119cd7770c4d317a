/*
 * Pulses the object's uniform scale from 0.6 up to 0.8 and back, each direction taking 0.6
 * seconds, by advancing a ping-pong tween every frame.
 */
using Utils;
using UnityEngine;

namespace Game
{
    public class BtnLuckyRewardEffect : MonoBehaviour
    {
        private PoorTween _tween;

        private void Awake()
        {
            _tween = new PoorTween(0.6f, 0.8f, 0.6f, true, PoorTween.RepeatMode.PingPong);
        }

        private void Update()
        {
            _tween.Update();
            transform.localScale = Vector3.one * _tween.GetCurrentValue();
        }
    }
}
