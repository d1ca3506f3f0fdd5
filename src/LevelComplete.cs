/*
 * Button handlers: Restart forwards to GameManager.restart, and deactivate hides the owner object.
 */
using UnityEngine;

public class LevelComplete : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject owner;


    public void Restart(){
        gameManager.restart();
    }

    public void deactivate()
    {
        owner.SetActive(false);
    }

}
