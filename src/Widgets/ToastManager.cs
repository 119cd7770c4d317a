/*
 * Shows toasts one at a time: ShowText displays at once when no toast is current and queues
 * otherwise, and Update releases one queued message every 0.8 seconds, each new toast pushing the
 * current one into its fade-out. Finished toasts return through RecycleToast to a pool that
 * MakeToast draws from before instantiating a new one. Get finds an existing manager or creates
 * one from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Widgets
{
    public class ToastManager : MonoBehaviour
    {
        public GameObject prefabToast;
        
        private readonly List<Toast> _toastPool = new List<Toast>();
        private Toast _toastCurrent;

        private List<string> _pendingMessages = new List<string>();
        /// <summary>
        /// Countdown used only while messages are queued; it is not reset when the queue empties,
        /// so the next queued message may wait less than 0.8 seconds.
        /// </summary>
        private float _pendingTime = 0.8f;

        public static ToastManager Get()
        {
            var instance = FindObjectOfType<ToastManager>();
            if (instance == null)
            {
                var prefabToastManager = Resources.Load<GameObject>("Prefabs/Widgets/ToastManager");
                var objectToastManager = Instantiate(prefabToastManager);
                objectToastManager.name = "ToastManager";
                instance = objectToastManager.GetComponent<ToastManager>();
            }

            return instance;
        }

        private void Update()
        {
            if (_pendingMessages.Count > 0)
            {
                _pendingTime -= Time.deltaTime;
                if (_pendingTime <= 0.0f)
                {
                    _pendingTime = 0.8f;
                    MakeToast(_pendingMessages[0]);
                    _pendingMessages.RemoveAt(0);
                }
            }
        }

        private void MakeToast(string text)
        {
            // The old toast fades out while the new one fades in, so the two briefly overlap.
            if (_toastCurrent != null)
            {
                _toastCurrent.HideText();
                _toastCurrent = null;
            }

            if (_toastPool.Count > 0)
            {
                _toastCurrent = _toastPool[0];
                _toastPool.RemoveAt(0);
            }
            else
            {
                _toastCurrent = Toast.Create(prefabToast, this);
            }

            _toastCurrent.ShowText(text, Vector3.zero, 96.0f);
        }

        public void RecycleToast(Toast toast)
        {
            // The current pointer is cleared only if the recycled toast still holds it; a toast
            // replaced in MakeToast was already dropped there.
            if (_toastCurrent == toast)
            {
                _toastCurrent = null;
            }

            _toastPool.Add(toast);
        }

        public void ShowText(string text)
        {
            if (_toastCurrent == null)
            {
                MakeToast(text);
            }
            else
            {
                _pendingMessages.Add(text);
            }
        }
    }
}
