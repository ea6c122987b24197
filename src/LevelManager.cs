/*
 * Holds the current level's kill targets, counters and countdown, and writes them into
 * GuiManager's UI. Deer deaths raise animalKilled and call CheckLevelKills, which decides
 * completion or failure once the kill total matches. The timer fails the level when it runs out
 * while panel 3 is shown. Progress is kept in the PlayerPrefs key "unlockedlevel", which also
 * decides which level buttons can be pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    private static LevelManager Instance;
    public  int currentlevelNo;

    //required kills
    public int killsRequired;
    public int headShotRequired;
    public int bodyShotRequired;
    public int animalKilled;
    public int headShots;
    public int bodyShots;
    public bool onceFlag;

    public bool isLevelCompleted;

    //Time For Levels
    public float levelTimer;
    private float levelTimeAvailable;


    public string levelDescription;


    public GameObject animalParentObj;
    public static LevelManager instance
    {
        get { return Instance; }
    }

    // Use this for initialization
    private void Awake()
    {
        Instance = this;
        if (animalParentObj)
        {
            animalParentObj.SetActive(false);
        }
        

    }
    void Start ()
	{
        Debug.Log("UnlockedLevel " + PlayerPrefs.GetInt("unlockedlevel"));
        // Both values start at 120 seconds, so the fill ratio starts at 1.
        levelTimeAvailable = levelTimer = 120.0f;
        ResetLevelButtons();
	    isLevelCompleted = false;
        onceFlag = true;
        ShowResults();
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(GuiManager.instance.currentPanel == 3)
	    {
            levelTimer -= Time.deltaTime;
            // The fill shows the fraction of time left; 30 of 120 seconds gives 0.25.
            GuiManager.instance.timeIndicator.fillAmount = levelTimer / levelTimeAvailable;
            if (levelTimer < 0)
            {
                GuiManager.instance.uiPanels[3].SetActive(false); 
                GuiManager.instance.OnLevelFailedDM();
            }

        }
    }

    public void LoadLevel(int levelNo)
    {
        SoundManager.instance.ButtonAudioSource.Play();
        currentlevelNo = levelNo;
        SceneManager.LoadScene(levelNo);
        GuiManager.instance.SetUiPanels(2);
    }

    public int CheckLevelKills()
    {

         ShowResults();
        // Completion is judged only when the count equals killsRequired exactly; any other count
        // returns 0 with no result shown.
        if (killsRequired == animalKilled)
        {
            isLevelCompleted = true;
            Debug.Log("isLevelCompleted 1 " + isLevelCompleted);
            // A requirement of 0 skips its check. With headShotRequired 2 and headShots 1, the
            // level fails and returns 0 before body shots are looked at.
            if (headShotRequired > 0)
            {
                if (headShotRequired <= headShots)
                {
                    isLevelCompleted = true;
                    Debug.Log("isLevelCompleted 2 " + isLevelCompleted);
                }
                else
                {
                    GuiManager.instance.OnLevelFailedDM();
                    Debug.Log("LevelFailed");
                    return 0;
                }
            }

            if (bodyShotRequired > 0)
            {
                if (bodyShotRequired <= bodyShots)
                {
                    isLevelCompleted = true;
                    Debug.Log("isLevelCompleted 3 " + isLevelCompleted);
                }
                else
                {
                    GuiManager.instance.OnLevelFailedDM();
                    Debug.Log("LevelFailed");
                    return 0;
                }
            }

          

            // isLevelCompleted was set true above, so reaching here always reports completion and
            // returns 1.
            if (isLevelCompleted == true)
            {
                GuiManager.instance.OnLevelCompleteDM();
                Debug.Log("LevelComplete");

                return 1;
                
            }
        }
        return 0;
    }
    public void StartLevel()
    {
        SceneManager.LoadScene("MainScene");
    }

    public void LevelUnlocking()
    {
        // Progress advances by one only when the active scene's build index is one past the stored
        // value; stored 2 in scene 3 makes it 3. onceFlag, reset in Start, stops a second
        // increment in the same scene.
        if(SceneManager.GetActiveScene().buildIndex == (PlayerPrefs.GetInt("unlockedlevel") + 1) && onceFlag == true)
        {
            Debug.Log("LevelUnlocked");
            PlayerPrefs.SetInt("unlockedlevel", PlayerPrefs.GetInt("unlockedlevel") + 1);
            ResetLevelButtons();
            onceFlag = false;
        }
    }

    public void ResetLevelButtons()
    {
        for (int i = 0; i < GuiManager.instance.levelButtons.Length; i++)
        {
            // GetInt gives 0 for a missing key, so with no saved progress only button 0 is
            // enabled; a stored 2 enables buttons 0 to 2.
            if(i <= PlayerPrefs.GetInt("unlockedlevel"))
            {
                GuiManager.instance.levelButtons[i].interactable = true;
            }
            else
            {
                GuiManager.instance.levelButtons[i].interactable = false;
            }
        }

    }

    public void ShowResults()
    {

        // Kills read like "2 / 5", while the head and body fields show only the current counts,
        // not the requirements.
        GuiManager.instance.totalkillsRequired.text = string.Empty + animalKilled + " / " + killsRequired;
        GuiManager.instance.totalbodyShotsRequired.text = string.Empty + bodyShots;
        GuiManager.instance.totalheadShotsRequired.text = string.Empty + headShots;
    }

}
