/*
 * Runs a match: it reads the AI flag chosen in the menu, starts the music, and each frame turns
 * key presses into spawner actions, or lets ai_decision drive side B. It polls both factories'
 * lost flags. Once one is set, it stops the music, picks the winner sprite and sets done. After
 * that, each frame clears both spawners, hides the resource objects and shows the victory screen.
 * restart and back reload scenes by name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class GameManager : MonoBehaviour
{
    //refrences
    public GameObject factoryA;
    public GameObject factoryB;
    public Spawner spawnerA;
    public Spawner spawnerB;
    public GameObject resA;
    public GameObject resB;
    public GameObject victory;
    public AudioClip normal;
    public AudioClip hype;
    public bool calm;
    private AudioSource audio;
    public Sprite blueWon;
    public Sprite redWon;
    private bool done=false;
    public AudioClip end;
    /// <summary>
    /// Static, so every GameManager shares it; Start refreshes it from MenuScript.
    /// </summary>
    static bool ai;
    /// <summary>
    /// got_decision, decision and time form a two-step cycle in ai_decision: pick an action, then
    /// wait before firing it.
    /// </summary>
    private bool got_decision = false;
    private int decision;
    /// <summary>
    /// The first AI action fires after 0.2 s; later ones wait delay_time.
    /// </summary>
    private float time = 0.2f;
    private float delay_time = 1.5f;

    void Start()
    {
        ai = MenuScript.getAI();
        audio = GetComponent<AudioSource>();
        // Looping keeps whichever clip playMusic last started repeating.
        audio.loop = true;
        StartCoroutine(playMusic());
    }

    void Update()
    {
        // Controls
        if (!done)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
            }
            // Keys 1 to 5 drive side A; g to l drive side B only while ai is false.
            if (Input.GetKeyDown("1"))
            {
                spawnerA.spawn_1();
            }
            if (Input.GetKeyDown("2"))
            {
                spawnerA.spawn_2();
            }
            if (Input.GetKeyDown("3"))
            {
                spawnerA.spawn_3();
            }
            if (Input.GetKeyDown("4"))
            {
                spawnerA.spawm_drone();
            }
            if (Input.GetKeyDown("5"))
            {
                spawnerA.fire();
            }
            
            if(!ai)
            {
                if (Input.GetKeyDown("g"))
                {
                    spawnerB.spawn_1();
                }
                if (Input.GetKeyDown("h"))
                {
                    spawnerB.spawn_2();
                }
                if (Input.GetKeyDown("j"))
                {
                    spawnerB.spawn_3();
                }
                if (Input.GetKeyDown("k"))
                {
                    spawnerB.spawm_drone();
                }
                if (Input.GetKeyDown("l"))
                {
                    spawnerB.fire();
                }
            }

            else
            {
                ai_decision();
            }
            

            //check lose
            if (factoryA.GetComponent<Factory>().lost)
            {
                Debug.Log("Factory A lost!");
            }
            if (factoryB.GetComponent<Factory>().lost)
            {
                Debug.Log("Factory B lost!");
            }
            // End
            if ((factoryA.GetComponent<Factory>().lost || factoryB.GetComponent<Factory>().lost) && !done)
            {
                audio.Stop();
                done = true;
                // If both factories lose in the same frame, factoryA is checked first, so the
                // red-won sprite is shown.
                if (factoryA.GetComponent<Factory>().lost)
                {
                    victory.GetComponent<Image>().sprite = redWon;
                }
                else
                {
                    victory.GetComponent<Image>().sprite = blueWon;
                }
                AudioSource.PlayClipAtPoint(end, new Vector3(0, 0, -7));
                return;
            }//End
       }
        else
        {
            // This runs every frame once done is set, so it keeps destroying spawner children and
            // keeps the end screen shown.
            spawnerA.clear();
            spawnerB.clear();
            resA.gameObject.SetActive(false);
            resB.gameObject.SetActive(false);
            victory.gameObject.SetActive(true);
        }
    }//end of update
    IEnumerator playMusic()
    {   //plays the normal MUSIC stops then plays the Hype MUSIC so they don't play at the same time.
        audio.clip = normal;
        audio.Play();
        // Because loop is on, the normal clip plays three times before hype replaces it; a 40 s
        // clip switches after 120 s.
        yield return new WaitForSeconds(audio.clip.length * 3);
        audio.clip = hype;
        audio.Play();
    }
    public void restart(){
        // The scene name must match a scene in the build settings.
        SceneManager.LoadScene("War");
    }
    public void back()
    {
        SceneManager.LoadScene("Menu");
    }
    /// <summary>
    /// Called each frame while ai is true. One frame picks a random action. Later frames count time
    /// down, and once it drops below zero the chosen spawner action runs and time resets to
    /// delay_time.
    /// </summary>
    public void ai_decision()
    {
        if (got_decision){
            time -= Time.deltaTime;
            if(time<0){
                switch(decision)
                {
                    case 0:spawnerB.spawn_1();break;
                    case 1:spawnerB.spawn_2();break;
                    case 2:spawnerB.spawn_3();break;
                    case 3:spawnerB.spawm_drone();break;
                    case 4:spawnerB.fire();break;
                    default:spawnerB.spawn_1();break;
                }
                time = delay_time;
                got_decision = false;
            }
        }
        else
        {
            // Random.Range with int bounds excludes the upper bound, so decision is 0 to 4.
            decision = Random.Range(0, 5);
            got_decision = true;
        }


    }
}//end
