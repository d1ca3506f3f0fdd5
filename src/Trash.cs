using UnityEngine;

//trash class
public class Trash : MonoBehaviour
{
    //references
    public GameObject factoryA;
    public GameObject factoryB;
    public Material teamA;
    public Material teamB;
    public float throwSpeed = 2f;//speed of how fast it flyes from the factory


    public bool nearA;//indicator of the closest factory

    public void setfactories(GameObject factoryA, GameObject factoryB) //when it instantierted set the neccesery variables
    {
        this.factoryA = factoryA;
        this.factoryB = factoryB;
    }
    public void SetThrowDestination(Vector2 throwDestination)
    {
        // Velocity uses throwSpeed at call time, so set throwSpeed first; the direction is not
        // normalized here.
        GetComponent<Rigidbody2D>().velocity = throwDestination * throwSpeed;
    }

    public void despawn()///destroy
    {
        Destroy(gameObject);
    }

    void Start()
    {
        // Equal distances go to B; this runs in Start, so setfactories must come right after
        // Instantiate.
        if (Vector2.Distance(factoryA.transform.position, transform.position) < Vector2.Distance(factoryB.transform.position, transform.position))
        {
            nearA = true;
        }

        if (nearA)
        {
            GetComponent<Renderer>().material = teamA; //if closer to the factory A take team A's material
            transform.SetParent(factoryA.transform); //set its parent to the factory
        }
        else
        {
            GetComponent<Renderer>().material = teamB;//if closer to the factory B take team B's material
            transform.SetParent(factoryB.transform);//set its parent to the factory
        }

    }

    private void FixedUpdate()
    {//check for distance with every frame
        var dista = Vector2.Distance(factoryA.transform.position, transform.position); //distance from A
        var distb = Vector2.Distance(factoryB.transform.position, transform.position); //distance from B

        // Trash moves between factory piles as it drifts, changing colour and which factory counts
        // it.
        if (nearA)//if nearA is yes
        {
            if (distb < dista)//if its more far from A then B change parent
            {
                nearA = false;
                GetComponent<Renderer>().material = teamB;
                transform.SetParent(factoryB.transform);
            }
        }
        else //if nearA is no
        {
            if (dista < distb)//if its more far from B then A change parent
            {
                nearA = true;
                GetComponent<Renderer>().material = teamA;
                transform.SetParent(factoryA.transform);
            }
        }
    }//end
}//end
