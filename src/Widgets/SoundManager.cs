/*
 * Plays a fixed set of sound effects through one AudioSource, reusing the SoundManager already in
 * the scene or spawning one from a Resources prefab. Each PlaySfx method uses PlayOneShot, so
 * clips can overlap.
 */
using UnityEngine;

namespace Widgets
{
    public class SoundManager : MonoBehaviour
    {
        public AudioClip sfxButton;
        public AudioClip sfxSuccess;
        public AudioClip sfxFail;
        public AudioClip sfxGetGold;
        public AudioClip sfxSpend;
        public AudioClip sfxInSlot;
        public AudioClip sfxCamera;
        public AudioClip sfxTwinkle;
        /// <summary>
        /// Set in Awake from the same GameObject, so the play methods need Awake to have run.
        /// </summary>
        private AudioSource _audioSource;

        public static SoundManager Get()
        {
            // Searching the scene first means repeated calls reuse the existing instance.
            var res = FindObjectOfType<SoundManager>();
            if (res == null)
            {
                // The prefab must carry a SoundManager, since the GetComponent result is returned
                // unchecked.
                var prefab = Resources.Load<GameObject>("Prefabs/Widgets/SoundManager");
                var go = Instantiate(prefab);
                go.name = "SoundManager";
                res = go.GetComponent<SoundManager>();
            }

            return res;
        }

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        public void PlaySfxButton()
        {
            // Each play method passes its Inspector-assigned clip straight to PlayOneShot.
            _audioSource.PlayOneShot(sfxButton);
        }

        public void PlaySfxSuccess()
        {
            _audioSource.PlayOneShot(sfxSuccess);
        }

        public void PlaySfxFail()
        {
            _audioSource.PlayOneShot(sfxFail);
        }

        public void PlaySfxGetGold()
        {
            _audioSource.PlayOneShot(sfxGetGold);
        }

        public void PlaySfxSpend()
        {
            _audioSource.PlayOneShot(sfxSpend);
        }

        public void PlaySfxInSlot()
        {
            _audioSource.PlayOneShot(sfxInSlot);
        }

        public void PlaySfxCamera()
        {
            _audioSource.PlayOneShot(sfxCamera);
        }

        public void PlaySfxTwinkle()
        {
            _audioSource.PlayOneShot(sfxTwinkle);
        }
    }
}
