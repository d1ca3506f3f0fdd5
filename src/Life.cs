/*
 * Each physics step sets the sprite to alive or dead from the living flag, so changing living
 * updates the look within one step.
 */
using UnityEngine;

    public class Life : MonoBehaviour
    {
        public Sprite alive;
        public Sprite dead;
        public bool living = true;

        private void FixedUpdate()
        {
            if (living)
            {
                GetComponent<SpriteRenderer>().sprite = alive;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = dead;
            }
        }
    }
