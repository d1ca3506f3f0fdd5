/*
 * Plays an error clip at a fixed point and hides its own object when Dead is called.
 */
using UnityEngine;


public class Error : MonoBehaviour
    {
        public AudioClip errorSound;
        public void PlaySound()
        {
            AudioSource.PlayClipAtPoint(errorSound, new Vector3(0, 0, -8));
        }
        public void Dead()
        {
            gameObject.SetActive(false);
        }
    }
