/*
 * Reacts to trigger contact with targetTag objects: it plays a sound, shows its sprite for speed
 * seconds, and subtracts damage from a Unit's health if the object has one.
 */
using UnityEngine;

    public class Laser : MonoBehaviour
    {
        public string targetTag;
        public int damage;
        public float speed;
        private float timer;
        public AudioClip pew;


        public void FixedUpdate()
        {
            // The sprite hides once this countdown goes below zero, so speed works as a display
            // duration, not as motion.
            timer -= Time.deltaTime;
            if (GetComponent<SpriteRenderer>().enabled && timer < 0f)
            {
                GetComponent<SpriteRenderer>().enabled = false;
            }
        }

        public void OnTriggerEnter2D(Collider2D other)
        {

            if (other.tag == targetTag) 
            {
                shoot();
                if (other.GetComponent<Unit>() != null)
                {
                    other.GetComponent<Unit>().health -= damage;
                }
            }
        }
        private void shoot()
        {
            AudioSource.PlayClipAtPoint(pew, transform.position);
            GetComponent<SpriteRenderer>().enabled = true;
            timer = speed;
        }
    }
