using TMPro;
using UnityEngine;

//Class factory
public class Factory : MonoBehaviour
{
    /// <summary>
    /// Reaching this count of child trash sets lost; it is never cleared afterwards.
    /// </summary>
    public int threshold = 100; //threshold=if number of trash cans reaches this number, means the End

    public float spawndelay = 10f; //how long until it sends out new trash can

    //references
    public GameManager gameManager;
    public GameObject trashObject;
    public int current; //current number of trashcans
    private float InstantiationTimer; //timer for spawnnig out trashcan

    public TextMeshProUGUI number;

    public Vector2 thorwDirection;

    public bool lost;
    // Start is called before the first frame update
    private void Start()
    {

        current = 0; //current trash number is 0 at start
        InstantiationTimer = spawndelay; //spawn timer starts at the spawn delay
    }

    private void FixedUpdate()
    {
        // The count is taken from children, so it relies on Trash parenting itself to the nearest
        // factory; units or other children would also be counted.
        current = transform.childCount;//current number of trash is how many trashes are childre of the factory
        number.text = current.ToString(); //this is for the dispaly of the number of childs (its ugly)
        if (current >= threshold)
        { //if the current trash count is higher then the threshold, lose
            lost = true;
        }//end

        // Spawning still runs after the loss is flagged, so the pile keeps growing.
        CreatePrefab(); //spawn out a trashcan
    }//end

    
    private void CreatePrefab()
    {
        InstantiationTimer -= Time.deltaTime; //decrease timer with every tick

        // One trash per spawndelay seconds; with 10 and a 0.02 s physics step that is every 500
        // ticks.
        if (InstantiationTimer <= 0) //if the tiemr reaches 0
        {
            GameObject trashInstance = Instantiate(trashObject, transform.position, Quaternion.identity); //create the trash
            trashInstance.GetComponent<Trash>().setfactories(gameManager.factoryA, gameManager.factoryB); //set the neccesery variables
            trashInstance.GetComponent<Trash>().SetThrowDestination(thorwDirection);
            InstantiationTimer = spawndelay; //reset the timer
        }
    }//end

    //how many trash has the factory
    public bool hasTrash(int num)
    {
        if (transform.childCount >= num) //if the child count is bigger or equal to num, return true
        {
            int i = 0;
            foreach (Transform trans in transform) //run through every child of the factory
            {
                // Destroy is deferred to the end of the frame, so iterating the children while
                // despawning them stays valid and childCount stays unchanged until then.
                trans.GetComponent<Trash>().despawn(); //despawn it
                i++;
                if (i >= num)
                {
                    return true;
                }

            }//end
        }
        return false; //if the child count is less then return false
    }//end
}//end
