/*
 * Spins the attached object about its local z axis at 120 degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

namespace Game
{
    public class BtnCdRewardEffect : MonoBehaviour
    {
        private void Update()
        {
            var angles = transform.localEulerAngles;
            angles.z += 120 * Time.deltaTime;
            transform.localEulerAngles = angles;
        }
    }
}
