/*
 * Linear float tween driven by frame time: Update adds Time.deltaTime and wraps or clamps at the
 * duration, and GetCurrentValue interpolates between the two ends in the current direction. A
 * repeating tween restarts each cycle, reversing in PingPong mode so the value runs back, while a
 * non-repeating one holds at its end until reset.
 */
using UnityEngine;

namespace Utils
{
    public class PoorTween
    {
        private readonly float _from;
        private readonly float _to;
        private readonly float _duration;

        private readonly bool _repeated;
        private readonly RepeatMode _repeatMode;

        /// <summary>
        /// +1 runs from _from to _to and -1 runs back; only a PingPong repeat makes it negative.
        /// </summary>
        private int _direction;
        private float _currentTime;

        public PoorTween(float from, float to, float duration, bool repeated, RepeatMode repeatMode)
        {
            _from = from;
            _to = to;
            _duration = duration;

            _repeated = repeated;
            _repeatMode = repeatMode;

            _direction = 1;
            _currentTime = 0.0f;
        }
        
        public enum RepeatMode
        {
            Normal,
            PingPong
        }

        public void Update()
        {
            _currentTime += Time.deltaTime;
            // A loop rather than one check handles frames longer than a cycle: duration 0.2 and
            // deltaTime 0.5 wrap twice, leaving 0.1, and PingPong flips twice back to forward.
            while (_currentTime > _duration)
            {
                if (_repeated)
                {
                    _currentTime -= _duration;
                    if (_repeatMode == RepeatMode.PingPong)
                    {
                        _direction *= -1;
                    }
                    else
                    {
                        _direction = 1;
                    }
                }
                else
                {
                    // Clamping to exactly the duration ends the loop, since the condition is
                    // strictly greater.
                    _currentTime = _duration;
                }
            }
        }

        public float GetCurrentValue()
        {
            // For from -10 and to 10 at a quarter of the duration, this gives -5 going forward and
            // 5 going back.
            return (_direction >= 0
                       ? _from + (_to - _from) * (_currentTime / _duration)
                       : _to + (_from - _to) * (_currentTime / _duration));
        }

        public void ResetCurrentTime()
        {
            _direction = 1;
            _currentTime = 0.0f;
        }

        public void SetCurrentTimeFinished()
        {
            _direction = 1;
            _currentTime = _duration;
        }
    }
}
