/*
 * Animates one deer with legacy Animation clips chosen by deerState. Once GuiManager's isFireSound
 * flag is set, the deer runs toward the object tagged "target". Reaching that target either
 * returns the deer to its start point or ends the game. Death counts the kill with LevelManager,
 * then respawns or destroys the deer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeerAnimator : MonoBehaviour
{ 
    Animation deerAnim;
    public bool isDead;
    
    public Transform target;
    public Vector3 initialposition;

    public float speed;

    public enum deerAnimationState
    {
        Idle,
        Walk,
        Run,
        Death
    }

    public deerAnimationState deerState;

	// Use this for initialization
	void Start ()
	{
	    initialposition = transform.position;
        deerAnim = GetComponent<Animation>();
        CheckState();
	    // Integer Random.Range excludes the maximum, so speed is a whole number from 10 to 14
	    // units per second.
	    speed = Random.Range(10, 15);
	    if (GameObject.FindGameObjectWithTag("target"))
	    {
            target = GameObject.FindGameObjectWithTag("target").transform;
	    }
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Movement reads target, which Start assigns only when an object tagged "target" exists.
	    if (deerState == deerAnimationState.Run && !isDead)
	    {
            float step = speed * Time.deltaTime;
	        transform.position = Vector3.MoveTowards(transform.position, target.position, step);
            transform.LookAt(target);
	        if (Vector3.Distance(transform.position, target.transform.position) < 2.0f)
	        {
	            // In build indices 10 to 12, reaching the target restarts the run from
	            // initialposition instead of ending the game.
	            if (SceneManager.GetActiveScene().buildIndex > 9 && SceneManager.GetActiveScene().buildIndex < 13)
	            {
                    transform.position = initialposition;
	            }
	            else
	            {
	                GuiManager.instance.OnGameOver();
	                enabled = false;
	            }
	        }
	    }
	    
	    // This is checked every frame, so while the flag stays set the run clip is cross-faded
	    // again each frame.
	    if (GuiManager.instance.isFireSound)
	    {
	        deerState = deerAnimationState.Run;
            CheckState();
	    }
	}

    public void Idle()
    {
        if (!isDead)
        {
            // The integer range 1 to 3 yields 1 or 2, picking clip "idle1" or "idle2".
            int random = Random.Range(1, 3);

            deerAnim.CrossFade("idle" + random);
        }
    }

    public void Walk()
    {
        if (!isDead)
        {
            deerAnim.CrossFade("walk");
        }
    }

    public void Run()
    {
        if (!isDead)
        {
            deerAnim.CrossFade("run");
        }
    }

    public void Death()
    {
        if (!isDead)
        {
            deerAnim.CrossFade("death");
            GetComponent<MapMarker>().isActive = false;
	        LevelManager.instance.animalKilled++;
	        isDead = true;
            // Only a deer killed while running in build indices 10 to 12 comes back, when
            // ResetDeer runs 5 seconds later.
            if (deerState == deerAnimationState.Run && SceneManager.GetActiveScene().buildIndex > 9 && SceneManager.GetActiveScene().buildIndex < 13)
	        {
	            Invoke("ResetDeer", 5.0f);
	        }
	        else
	        {
                Destroy(gameObject, 5.0f);
            }
        }
       // This runs on every call to Death, even for a deer that is already dead.
       LevelManager.instance.CheckLevelKills();
    }

    public void CheckState()
    {
        if (deerState == deerAnimationState.Idle)
        {
            Idle();
        }
        else if (deerState == deerAnimationState.Walk)
        {
            Walk();
        }
        else if (deerState == deerAnimationState.Run)
        {
            Run();
        }
        else if (deerState == deerAnimationState.Death)
        {
            Death();
        }
    }

    public void ResetDeer()
    {
        transform.position = initialposition;
        GetComponent<MapMarker>().isActive = true;
        isDead = false;
	    Run();
    }
}
