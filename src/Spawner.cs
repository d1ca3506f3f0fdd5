using UnityEngine;
using UnityEngine.UI;

//spawner class
public class Spawner : MonoBehaviour
{
    //refrences

    public GameManager gameManager;
    public GameObject factory;
    public GameObject unit1;
    public GameObject unit2;
    public GameObject unit3;
    public GameObject unit4;
    public GameObject unit5;
    public Slider slider;
    public Renderer icon1;
    public Renderer icon2;
    public Renderer icon3;
    public Renderer icon4;
    public Renderer icon5;
    public GameObject error;
    public Material gray;
    public Material team;



    public float rateValue;//resource/sec
    public float maxValue; //maximum resource can hold
    public float currentValue;//current resorce


    public AudioClip sound;

    void FixedUpdate()
    {
        if (currentValue < maxValue)//if resource is less then max => increment resource
        {
            // Assumes 60 physics ticks per second to turn rateValue into a per-tick gain; it can
            // overshoot maxValue by up to one tick's gain.
            currentValue += rateValue / 60;
        }
        slider.value = currentValue / maxValue; //display to slider the resource;

        // Changing the materials between team color & gray on the spawners indicators images for 
        // the units what are aveable to spawn.
        icon1.material = gray;
        icon2.material = gray;
        icon3.material = gray;
        icon4.material = gray;
        icon5.material = gray;
        // Icons light on strict greater-than, matching the spawn checks.
        if(currentValue > 1) icon1.material = team;
        if(currentValue > 2) icon2.material = team;
        if(currentValue > 3) icon3.material = team;
        if(currentValue > 4) icon4.material = team;
        if(currentValue > 5) icon5.material = team;
        
        // End
    }

    public void spawn_1()
    {
        // With the resource at or below the cost nothing happens and no error shows; the error
        // only appears for missing trash.
        if (currentValue > 1 )//spawn unit if the current resource is bigger then the needed resource
        {
            if (factory.GetComponent<Factory>().hasTrash(1))//if factory has enough trash
            {
                GameObject unit = Instantiate(unit1,transform.position, Quaternion.identity);
                unit.GetComponent<Unit>().gameManager = gameManager;
                // Units become children of the spawner so clear() can remove them at game end.
                unit.transform.parent=transform;
                AudioSource.PlayClipAtPoint(sound, transform.position);
                // Resource is spent only after trash has been taken successfully.
                currentValue-=1;
            }
            else
            {
                error.SetActive(true);
            }
        }//end
    }

    public void spawn_2()
    {
        if (currentValue > 2)//spawn unit if the current resource is bigger then the needed resource
        {
            if (factory.GetComponent<Factory>().hasTrash(2))//if factory has enough trash
            {
                GameObject unit = Instantiate(unit2, transform.position, Quaternion.identity);
                unit.GetComponent<Unit>().gameManager = gameManager;
                unit.transform.parent=transform;
                AudioSource.PlayClipAtPoint(sound, transform.position);
                currentValue -= 2;
            }
            else
            {
                error.SetActive(true);
            }
        }//end
    }

    public void spawn_3()
    {
        if (currentValue > 3)//spawn unit if the current resource is bigger then the needed resource
        {
            if (factory.GetComponent<Factory>().hasTrash(3))//if factory has enough trash
            {
                GameObject unit = Instantiate(unit3, transform.position, Quaternion.identity);
                unit.GetComponent<Unit>().gameManager = gameManager;
                unit.transform.parent=transform;
                AudioSource.PlayClipAtPoint(sound, transform.position);
                currentValue -= 3;
            }
            else
            {
                error.SetActive(true);
            }
        }//end
    }
    public void spawm_drone()
    {
        if (currentValue > 4)//spawn unit if the current resource is bigger then the needed resource
        {
            // Drone costs 4 resource but only 1 trash; it spawns 6.7 units above the spawner.
            if (factory.GetComponent<Factory>().hasTrash(1))//if factory has enough trash
            {
                GameObject unit = Instantiate(unit4, transform.position+new Vector3(0,6.7f,0), Quaternion.identity);
                unit.GetComponent<Drone>().gameManager = gameManager;
                unit.transform.parent=transform;
                AudioSource.PlayClipAtPoint(sound, transform.position);
                currentValue -= 4;
            }
            else
            {
                error.SetActive(true);
            }
        }//end
    }

    public void fire()
    {
        if (currentValue > 5)//spawn unit if the current resource is bigger then the needed resource
        {
            if (factory.GetComponent<Factory>().hasTrash(5))//if factory has enough trash
            {
                
                // The cannon is an existing object, not instantiated; its shot spends 5 trash and
                // 5 resource.
                unit5.GetComponentInChildren<Shooting>().shoot(); 
                
                currentValue -=5;
            }
            else
            {
                error.SetActive(true);
            }
        }//end
    }

    public void clear()
    {
        // Destroy is deferred, so removing children during this loop does not disturb it.
        foreach (Transform Child in transform)
        {
            Destroy(Child.gameObject);
        }
    }
}//end
