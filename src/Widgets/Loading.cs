/*
 * Spins its object about the z axis, one full turn per second at any frame rate.
 */
using UnityEngine;

namespace Widgets
{
    public class Loading : MonoBehaviour
    {
        void Update()
        {
            transform.eulerAngles += Vector3.back * 360 * Time.deltaTime;
        }
    }
}
