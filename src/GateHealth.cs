/*
 * Drains the gate's health while enemies stay in its trigger, with a siren running during the
 * drain. At zero it runs a one-time game-over sequence. The sequence switches the UI panel, saves
 * the score and lets the gate fall under physics, then explodes after 3 seconds and reports game
 * over after 7.
 */
using UnityEngine;

public class GateHealth : MonoBehaviour
{
    private static GateHealth Instance;
    public float gateHealthValue;
    public Rigidbody gateObj;
    public GameObject[] explosionParticles;
    public GameObject syrenWarning;
    public bool isGameOver = false;

    public static GateHealth instance
    {
        get { return Instance; }
    }
    private void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start ()
    {
        syrenWarning.gameObject.GetComponent<Animator>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// OnTriggerStay fires each physics step for each enemy inside, so damage scales with enemy
    /// count: 10 health lasts 100 steps against one enemy or 50 against two.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
	        if (gateHealthValue > 0)
	        {
	            gateHealthValue -= 0.1f;
                syrenWarning.gameObject.GetComponent<Animator>().enabled = true;
                if (!syrenWarning.gameObject.GetComponent<AudioSource>().isPlaying)
                {
                    syrenWarning.gameObject.GetComponent<AudioSource>().Play();
                }

	        }
            else if (!isGameOver)
            {
                GuiManager.instance.SetUiPanels(10);
                // Setting this keeps the branch from running again while enemies keep touching the
                // trigger.
                isGameOver = true;
                GuiManager.instance.SaveScore();
                // Turning off the trigger and kinematic flags lets the gate collide and drop under
                // gravity.
                gateObj.GetComponent<BoxCollider>().isTrigger = false;
                gateObj.useGravity = true;
                gateObj.isKinematic = false;
                Invoke("ExplodeParticles", 3.0f);
                Invoke("GameOver", 7.0f);
                
            }
        }
    }

    void PlaySyren()
    {
        syrenWarning.gameObject.GetComponent<AudioSource>().Play();
    }

    void ExplodeParticles()
    {
        for (int i = 0; i < explosionParticles.Length; i++)
        {
            explosionParticles[i].SetActive(true);
        }
    }

    void GameOver()
    {
        GuiManager.instance.OnGameOver();
    }
}
