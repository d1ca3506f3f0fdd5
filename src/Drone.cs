/*
 * Moves a drone sideways each physics step with a vertical sine wobble, and on death scatters
 * boxCount trash objects before destroying itself.
 */
using UnityEngine;

public class Drone : MonoBehaviour
{
    public float speed;
    public int boxCount;
    public GameObject trashObject;
    public GameManager gameManager;
    public bool deathInd=false;
    public float amplitude;
    private void FixedUpdate()
    {
        // Horizontal motion is a fixed speed per step, and the vertical offset follows
        // Mathf.Sin(Time.time), so an amplitude of 0.1 adds at most 0.1 up or down each step.
        transform.position+= new Vector3(speed, Mathf.Sin(Time.time) * amplitude, 0);
        if (deathInd)
        {
            death();
        }
    }


    public void OnTriggerEnter2D(Collider2D other)
    {

        // Colliders with the drone's own tag are ignored; only Finish or Trash tags end it.
        if (other.tag != tag)
        {
            if (other.tag == "Finish" || other.tag == "Trash")
            {
                death();
            }
        }
    }

    public void death()
    {
        for (int index = 0; index < boxCount; ++index)
        {
            GameObject trashInstance = Instantiate(trashObject, transform.position+ new Vector3(0,0,1),Quaternion.identity);
            trashInstance.GetComponent<Trash>().setfactories(gameManager.factoryA, gameManager.factoryB);
            // This must come before SetThrowDestination, which sets velocity to the direction
            // times throwSpeed, here giving upward speed 1.
            trashInstance.GetComponent<Trash>().throwSpeed= 1;
            trashInstance.GetComponent<Trash>().SetThrowDestination(Vector2.up);
        }

        Destroy(gameObject);
    }
}
