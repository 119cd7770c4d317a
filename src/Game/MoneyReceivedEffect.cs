/*
 * Animates one money icon flying from a source transform to a target. Create spawns it at the
 * source's position and scale; the icon waits out its delay, then moves and shrinks toward the
 * target and destroys itself on arrival.
 */
using UnityEngine;

namespace Game
{
    public class MoneyReceivedEffect : MonoBehaviour
    {
        /// <summary>
        /// 0 waits for the delay, 1 flies to the target, and 2 is set just before destruction.
        /// </summary>
        private int _state;

        private Transform _objTo;

        private float _timer;

        private float _speedTime;

        public static void Create(GameObject prefab, Transform objParent, Transform objFrom, Transform objTo, float delayTime)
        {
            var trans = Instantiate(prefab, objParent).transform;
            trans.position = objFrom.position;
            trans.localScale = objFrom.localScale;

            var moneyReceivedEffect = trans.GetComponent<MoneyReceivedEffect>();
            moneyReceivedEffect._state = 0;
            moneyReceivedEffect._objTo = objTo;
            moneyReceivedEffect._timer = delayTime;
        }

        // Update is called once per frame
        void Update()
        {
            if (_state == 0)
            {
                if (_timer <= 0)
                {
                    _state = 1;
                    _timer = 0.3f;
                }
            }
            else if (_state == 1)
            {
                var position = transform.position;
                var positionTo = _objTo.position;
                if (Vector3.Distance(positionTo, position) <= 0.01f)
                {
                    _state = 2;
                    Destroy(gameObject);
                }
                else
                {
                    _speedTime += Time.deltaTime;
                    // The Lerp factor is the accumulated flight time, so each frame covers a
                    // growing share of the remaining distance; after one second of flight the
                    // factor reaches 1 and the icon lands on the target.
                    transform.position = Vector3.Lerp(position, positionTo, _speedTime);
                }

                var scale = transform.localScale;
                var scaleTo = _objTo.localScale;
                // Shrinks all axes by 4 per second until z reaches the target's z, then copies the
                // target scale.
                if (scale.z > scaleTo.z)
                {
                    transform.localScale = scale - Vector3.one * 4 * Time.deltaTime;
                }
                else
                {
                    transform.localScale = scaleTo;
                }
            }

            // Counts down every frame, so the delay passed to Create is in seconds.
            _timer -= Time.deltaTime;
        }
    }
}
