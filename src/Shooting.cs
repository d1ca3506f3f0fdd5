/*
 * Swings a turret between straight up and its team's horizontal side, and on shoot fires five
 * trash objects along the current aim. Start picks a random starting sweep and the side.
 * FixedUpdate advances sweep and rotates the object. shoot reuses the last direction computed
 * there.
 */
using UnityEngine;

    public class Shooting : MonoBehaviour
    {

        public GameManager gameManager;
        public GameObject trashObject;
        public bool teamA = false;
        private Vector2 target;
        private float sweep;
        private float speed;
        private Vector2 direction;

        public AudioClip pew;
        void Start()
        {

            // sweep is the blend factor between up and target.
            sweep = Random.Range(0f, 1f);
            speed = 0.01f;
            if (teamA)
            {
                target = Vector2.right;
            }
            else
            {
                target = Vector2.left;
            }
        }

        void FixedUpdate()
        {
            sweep += speed;
            // Vector2.Lerp clamps sweep to 0 to 1, so the aim holds still between 1 and 1.2 and
            // between -0.2 and 0. At speed 0.01, each end pause lasts about 40 steps.
            if (sweep > 1.2f)
            {
                speed = speed* -1;
            }
            if (sweep < -0.2f)
            {
                speed = speed* -1;
            }

            direction = Vector2.Lerp(Vector2.up, target, sweep);

            // Atan2 measures from the x axis, so at sweep 0 the direction is up and the rotation
            // is 90 degrees.
            var angle = Mathf.Atan2(direction.y, direction.x);

            var degree = (Mathf.Rad2Deg * angle);

            transform.rotation = Quaternion.Euler(0, 0, degree);

        }
        public void shoot()
        {
            GetComponentInChildren<Animator>().SetBool("shoot", true);
            AudioSource.PlayClipAtPoint(pew,new Vector3(0,0,-10));
            for (int index = 0; index < 5; ++index)
            {
                // Random.Range with int arguments returns -1 or 0, so the offsets are whole units
                // toward negative x and y only.
                GameObject trashInstance = Instantiate(trashObject, transform.position + new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0), Quaternion.identity);
                trashInstance.GetComponent<Trash>().setfactories(gameManager.factoryA, gameManager.factoryB); 
                // This is set before SetThrowDestination, so velocity is the normalized aim times
                // 15.
                trashInstance.GetComponent<Trash>().throwSpeed = 15;
                trashInstance.GetComponent<Trash>().SetThrowDestination(direction.normalized);
            }
        }
    }
