using UnityEngine;

public class Unit : MonoBehaviour
{
    public float speed;
    public int health;
    public int boxCount;
    public GameObject trashObject;
    public GameManager gameManager;

    private void FixedUpdate()
    {
        // Walks a fixed step per physics tick while alive; the sign of speed sets the direction.
        if (health > 0)
        {
            transform.position += new Vector3(speed, 0, 0);
        }
        else
        {
            // Stops and enters the death state, whose Death behaviour calls death() when it ends.
            GetComponent<Life>().living = false;
            GetComponent<Animator>().SetBool("dead", true);
        }
    }


    public void OnTriggerEnter2D(Collider2D other)
    {
        // Only collisions with a different tag matter; trash does not stop a unit.
        if (other.tag != tag)
        {
            if (other.tag == "Finish")
            {
                health = 0;
            }
        }
    }

    public void death()
    {
        // Drops the trash the unit carries where it dies, as Drone.death does.
        for (int index = 0; index < boxCount; ++index)
        {
            GameObject trashInstance = Instantiate(trashObject, transform.position+ new Vector3(0,0,1),Quaternion.identity);
            trashInstance.GetComponent<Trash>().setfactories(gameManager.factoryA, gameManager.factoryB);
            trashInstance.GetComponent<Trash>().throwSpeed= 1;
            trashInstance.GetComponent<Trash>().SetThrowDestination(Vector2.up);
        }

        Destroy(gameObject);
    }
}
