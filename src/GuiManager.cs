/*
 * Drives the game's screens and HUD. It shows one entry of uiPanels at a time and passes button
 * presses to the gun, player motor, sound and level managers. Currency, bought guns and the high
 * score are kept in PlayerPrefs. Start picks the opening panel from the scene's build index and
 * PlayerPrefs flags, and on gameplay scenes it freezes time until OnBegin. Pause, resume, game
 * over and level complete each set a panel through SetUiPanels and set Time.timeScale. LevelLoad
 * loads scenes asynchronously while Update fills the loading bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GuiManager : MonoBehaviour {


	
	public bool unityAdsOnce;
	
	/// <summary>
	/// Screens are chosen by fixed index: ShowMainPanel shows 0, OnBegin and OnResume show 3,
	/// OnPause 4, OnGameOver 5, OnLevelComplete 6, OnAboutUs 8, LevelLoad 11, and a gameplay
	/// scene's Start shows 12.
	/// </summary>
	public GameObject[] uiPanels;
	
	public GameObject[] specsPanels;
	
	public GunHanddle gunHanddle;
	public FPSController FPSmotor;
	public Slider zoomSlider;

	public GameObject actionCam;
	public Button NextButton;
	public Button buyButton;
	public Button[] levelButtons;
	/// <summary>
	/// Holds the last index passed to SetUiPanels, and Update reads it to decide what Escape does.
	/// </summary>
	public int currentPanel;

	public Vector3 cameraStartPos;
	public Quaternion cameraStartRot;

	
	public Text aboutUsVersionText;
	/// <summary>
	/// Reset to 0 in Start; SaveScore compares it with the stored highscore.
	/// </summary>
	public int monstersKilled;
	public float moveForward;

	public Text level6Kills;
	public Text gunPriceOnSelection;
	public Text descriptionText;
	public Text highScore;
	public Text bulletsLeft;
	public Text missionDescriptionOnPause;
	public Text totalCurrencyOnMenu;
	public Text totalCurrencyOnGunSelection;
	public Text totalkillsRequired;
	public Text totalheadShotsRequired;
	public Text totalbodyShotsRequired;

	public GameObject bloodImage;
	public GameObject headShot;
	public GameObject hintImage;
	public GameObject bullet1, bullet2, bullet3;
	public GameObject[] scarImage;

	public GameObject ZoomInImage;
	public GameObject ZoomOutImage;



	public GameObject removeAdsButton;

	/// <summary>
	/// Run sets this and schedules RunFalse 0.2 seconds later.
	/// </summary>
	public bool runFlag;
	public bool isFireSound;

	/// <summary>
	/// Awake overwrites this every time it runs, so the instance property returns the GuiManager
	/// that woke last.
	/// </summary>
	private static GuiManager Instance;
	public ScrollRect textDesc;

	/// <summary>
	/// Counts OnPause calls and goes back to 0 on every second call.
	/// </summary>
	private int adCounter;


	public static GuiManager instance
	{
		get { return Instance; }

	}

	void Awake()
	{
		Instance = this;
	}

	void OnApplicationQuit()
	{

	}

	void OnApplicationFocus(bool hasFocus)
	{

		
		
		// Acts only while the gameplay panel (index 3) is visible; here it stops movement and
		// opens the pause screen.
		if (hasFocus == false && uiPanels[3].gameObject.activeSelf == true)
		{
			RunFalse();
			Stop();
			OnPause();
		}
	}

	void Start()
	{
		
		// Build index 0 is the menu scene, so music is started here only in the other scenes.
		if(SceneManager.GetActiveScene ().buildIndex > 0 )
		SoundManager.instance.MusicAudioSource.Play();

		

		// PlayerPrefs.GetInt returns 0 for a key that was never saved, so a new player sees 0.
		totalCurrencyOnMenu.text = "" + PlayerPrefs.GetInt("totalcurrency");
		totalCurrencyOnGunSelection.text = "" + PlayerPrefs.GetInt("totalcurrency");

		

		adCounter = 0;

		string currentTime = System.DateTime.Now.ToString();
		Debug.Log("Time " + currentTime);

		RunFalse();
		// Invoke runs on scaled time, and a gameplay scene sets timeScale to 0 below, so the hint
		// stays up until play begins.
		Invoke("DisableHint", 10);

		PlayerPrefs.SetInt("gamestart", 1);
		PlayerPrefs.SetInt("fisrtplay", 1);
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            // The object tagged Player must carry both FPSController and GunHanddle. The slider's
            // maximum is the selected gun's last zoom index, so a gun with 4 zoom levels gives 3.
            FPSmotor = GameObject.FindGameObjectWithTag("Player").GetComponent<FPSController>();
            gunHanddle = GameObject.FindGameObjectWithTag("Player").GetComponent<GunHanddle>();
            zoomSlider.maxValue = gunHanddle.Guns[PlayerPrefs.GetInt("gunIndex")].ZoomFOVLists.Length - 1;
        }

       
		
		monstersKilled = 0;
        aboutUsVersionText.text = "Version " + Application.version;
        // Scene 0 is the menu, so with 10 level buttons, scene 10 is the last level and Next is
        // disabled there.
        if (SceneManager.GetActiveScene().buildIndex == levelButtons.Length)
		{
			NextButton.interactable = false;
		}

        // An object tagged actioncam must exist in every scene, or the SetActive call below fails.
        actionCam = GameObject.FindGameObjectWithTag("actioncam");
        actionCam.SetActive(false);

        if (PlayerPrefs.GetInt("gamestart") == 1 && (SceneManager.GetActiveScene().buildIndex == 0))
        {
            Camera.main.GetComponent<Animator>().enabled = false;
        }
        else
        {
            SetUiPanels(9);
            
            CamAnimatorOff();
        }

		

		zoomSlider.gameObject.SetActive(false);


		zoomSlider.onValueChanged.AddListener((float a) =>
		{
			
			ZoomValueChangeCheck();
		});

        // In the menu, if the camera animator is off the main panel shows at once; if it is still
        // playing, the panel appears after 26 seconds. On gameplay scenes the level description
        // panel shows and time stays frozen until OnBegin.
        if (SceneManager.GetActiveScene().buildIndex == 0 && (!Camera.main.GetComponent<Animator>().enabled))
        {
            removeAdsButton.SetActive(false);
            ShowMainPanel();
        }
        else if (SceneManager.GetActiveScene().buildIndex == 0 && (Camera.main.GetComponent<Animator>().enabled))
        {
            Invoke("ShowMainPanel", 26f);
        }
        else
        {
            SetUiPanels(12);
            descriptionText.text = "" + LevelManager.instance.levelDescription;
            Time.timeScale = 0;
        }

        // The flag is cleared right away so that only this load opens panel 1. CancelInvoke drops
        // the invokes queued so far in Start, including DisableHint and ShowMainPanel.
        if (PlayerPrefs.GetInt("nextlevel") == 1)
        {
            Debug.Log("Next");
            SetUiPanels(1);
            PlayerPrefs.SetInt("nextlevel", 0);
            CancelInvoke();
        }
		
		if ( PlayerPrefs.GetInt("fisrtplay") == 0 )
		{
			if(SceneManager.GetActiveScene().buildIndex == 0 )
			{
				Debug.Log("First Play");
				SetUiPanels(7);
				GameObject.FindGameObjectWithTag("MainCamera").SetActive(false);
				
			}
		}
		
		Invoke("ShowBullets", 0.5f);

	}

	public void ShowMainPanel()
	{
		SetUiPanels(0);
	}

	/// <summary>
	/// Value is an offset such as +1 or -1 from the current gun index; GunHanddle.SwitchGun decides
	/// what an out-of-range index does.
	/// </summary>
	public void SwitchGun(int Value)
	{
		int index = gunHanddle.GunIndex + Value;
		gunHanddle.SwitchGun(index);

	}
	
	/// <summary>
	/// Buys the selected gun only when the balance covers its price: with 1200 and a price of 800,
	/// 400 is left and locklevelgun plus the index is set to 1. Otherwise nothing changes.
	/// </summary>
	public void BuyGun()
	{
		if( PlayerPrefs.GetInt("totalcurrency") >=  GunSelection.instance.gunPrices[gunHanddle.GunIndex]  )
		{
			PlayerPrefs.SetInt("totalcurrency", PlayerPrefs.GetInt("totalcurrency") - GunSelection.instance.gunPrices[gunHanddle.GunIndex] );
			totalCurrencyOnGunSelection.text = "" + PlayerPrefs.GetInt("totalcurrency");
			PlayerPrefs.SetInt("locklevelgun"+gunHanddle.GunIndex, 1);
			buyButton.gameObject.SetActive (false); 
        }
    }

	public void CamAnimatorOff()
	{
		PlayerPrefs.SetInt("gamestart", 1 );
    }

	public void ZoomValueChangeCheck()
	{
		// The cast drops any fraction, so a value of 2.7 selects zoom index 2.
		gunHanddle.CurrentGun.IndexZoom = ( int )zoomSlider.value;
	}


	// Update is called once per frame
	void Update () {
		if(!unityAdsOnce)
		{
			if(SceneManager.GetActiveScene ().buildIndex == 0)
			{
				Debug.Log("Ads");

			}
		}

		// LevelLoad sets isLoading before it assigns loadingProgress in the same call, and the bar
		// stops updating once it reaches 1.
		if( loadingBar.fillAmount < 1 && isLoading )
		{
			loadingBar.fillAmount = loadingProgress.progress;

		}


		// Only panels 1, 3, 4 and 0 react to Escape; on any other panel it is ignored.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(currentPanel == 1)
			{
				SetUiPanels (0);
			}
			else if(currentPanel == 3)
			{
				OnPause();
			}
			else if(currentPanel == 4)
			{
				OnResume();
			}
			else if (currentPanel == 0)
			{
				Application.Quit();
			}
		}
	}
	
	public void Walk()
	{
		FPSmotor.Move (new Vector3 (0, 0, 1));
    }
	
	
	public void Run()
	{
		runFlag = true;
		Invoke("RunFalse", 0.2f);

		moveForward = 1;
		FPSmotor.Boost(2.7f);
		SoundManager.instance.PlayerRunning(moveForward);
		// Clears the UI selection so the pressed button does not stay selected.
		EventSystem.current.SetSelectedGameObject (null);
	}

	

	public void RunFalse()
	{
		runFlag = false;
    }

	/// <summary>
	/// Time must be restored before the coroutine starts, because its WaitForSeconds does not
	/// advance while timeScale is 0.
	/// </summary>
	public void OnBegin()
	{
		SetUiPanels (3);
        Time.timeScale = 1;
        StartCoroutine("ActivateAnimal");
        
	}

	
	public void Stop()
	{
		moveForward = 0;
		FPSmotor.Boost(2.7f);
		SoundManager.instance.PlayerRunning(moveForward);
	}
	
	
	
	/// <summary>
	/// Refreshes the ammo text after each shot. An empty clip schedules game over 3 seconds later.
	/// </summary>
	public void Shoot()
	{
		
		gunHanddle.Shoot ();
		
		ShowBullets ();

		if ( gunHanddle.CurrentGun.Clip < 1 )
		{
			OnLevelFailedDM();
		} 
	}

	public void ShowBullets()
	{

		// Clip sizes of 100 or more are shown as Infinite instead of a count.
		if (gunHanddle.CurrentGun.ClipSize < 100)
			bulletsLeft.text = "" + gunHanddle.CurrentGun.Clip;
		else
			bulletsLeft.text = "Infinite";

	}

	public void LoadTerrain(string name)
	{
		StartCoroutine ("LevelLoad", name);
		
	}

	public void LoadLevel(int levelNo)
	{
		// Scenes must be named Level plus a number; OnNext passes the next build index, so each
		// level's name must match its build index.
		StartCoroutine ("LevelLoad", "Level" + levelNo);

	}


	public void Zoom()
	{
		gunHanddle.Zoom ();
		
		if (gunHanddle.CurrentGun.Zooming)
		{
			zoomSlider.gameObject.SetActive(true);
		}
		else
		{
			zoomSlider.gameObject.SetActive(false);
		}
		
	}

	public void ZoomIn()
	{
		gunHanddle.ZoomAdjust(1);
	}

	public void ZoomOut()
	{
		gunHanddle.ZoomAdjust(-1);
	}

  

	/// <summary>
	/// Activates exactly one panel. An index outside the array hides them all, but currentPanel
	/// still records it.
	/// </summary>
	public void SetUiPanels(int value)
	{
		currentPanel = value;
		for(int i = 0; i < uiPanels.Length; i++)
		{
			if(i == value)
			{
				uiPanels[i].SetActive(true);
				
			}
			else
				uiPanels[i].SetActive(false);
 		}
	}
	
	public void OnPlay()
	{
		SetUiPanels(1);
		SoundManager.instance.ButtonAudioSource.Play();
		
	}

	public void OnEquip()
	{
		SetUiPanels(2);
		SoundManager.instance.ButtonAudioSource.Play();
	}

	public void OnGameOver()
	{
		SetUiPanels(5);
		actionCam.SetActive(false);
		
		// ShowInterstitialAd freezes time 0.1 seconds later, and the restart, menu and next
		// buttons set it back to 1.
		Invoke("ShowInterstitialAd", 0.1f);
		
	}

	public void OnLevelComplete()
	{
        Debug.Log("Level complete GUI");
		SetUiPanels(6);
		actionCam.SetActive(false);
		
		
		Invoke("ShowInterstitialAd", 0.1f);
		// The reward is the build index times 500, so finishing scene 3 adds 1500.
		PlayerPrefs.SetInt("totalcurrency", PlayerPrefs.GetInt("totalcurrency") + 
		( SceneManager.GetActiveScene().buildIndex )*500	);

		LevelManager.instance.LevelUnlocking();

	}

	/// <summary>
	/// Invoke uses scaled time, so the 3-second delay does not run out while the game is paused.
	/// </summary>
	public void OnLevelCompleteDM()
	{

		Invoke("OnLevelComplete", 3);
	}

	public void OnLevelFailedDM()
	{
		
		Invoke("OnGameOver", 3);
	} 

	public void OnAboutUsBack()
	{
		SetUiPanels(0);
	}


	public void OnAboutUs()
	{
		SetUiPanels (8);
	}

	public void OnQuit()
	{
		Application.Quit ();
	}

	public void SkipVideo()
	{
		Camera.main.GetComponent<Animator> ().enabled = false;
		// Puts the field of view back to 60 because the intro animation may have been stopped
		// while it was changing.
		Camera.main.fieldOfView = 60;
		SetUiPanels(0);
	}
	
	public void OnStartLevel()
	{
		
		SoundManager.instance.ButtonAudioSource.Play();
		
		StartCoroutine ("TapToPlay");
		

	}

	/// <summary>
	/// Shows three bullet icons 0.2 seconds apart before starting the level; AdsManager is used
	/// only if an instance exists.
	/// </summary>
	IEnumerator TapToPlay()
	{
		bullet1.SetActive (true);
		yield return new WaitForSeconds(0.2f);
		bullet2.SetActive (true);
		yield return new WaitForSeconds(0.2f);
		bullet3.SetActive (true);
		yield return new WaitForSeconds(0.2f);
		
		LevelManager.instance.StartLevel();

		if(AdsManager.instance)
		{
			AdsManager. instance.RequestInterstitial();
		}
	}

	/// <summary>
	/// Movement is stopped before time is frozen, and timeScale is set to 0 last, after the panel
	/// and text are updated.
	/// </summary>
	public  void OnPause()
	{
		RunFalse();
		Stop();
		
		SoundManager.instance.ButtonAudioSource.Play();
		SetUiPanels(4);
		actionCam.SetActive(false);
		
		adCounter ++;
		missionDescriptionOnPause.text = "" + LevelManager.instance.levelDescription;
		if(adCounter == 2)
		{
			adCounter = 0;
			
			
		}
		
		if(AdsManager.instance)
		{
			AdsManager.instance.RequestInterstitial();
		}



		
		Time.timeScale = 0;

	}
	
	public void OnResume()
	{
		
		SoundManager.instance.ButtonAudioSource.Play();
		Time.timeScale = 1;
		
		SetUiPanels(3);
		actionCam.SetActive(true);
		
		
	}
	
	public void OnRestart()
	{
		// Time.timeScale carries over between scene loads, so it is reset to 1 before reloading.
		Time.timeScale = 1;
		SoundManager.instance.ButtonAudioSource.Play();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		
	}
	
	public void OnMainMenu()
	{
		SoundManager.instance.ButtonAudioSource.Play();
		Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
		
	}
	
	public void OnNext()
	{
		Time.timeScale = 1;
		
		SoundManager.instance.ButtonAudioSource.Play();
        LoadLevel(SceneManager.GetActiveScene().buildIndex + 1);
		
	}
	
	public void ShowInterstitialAd()
	{
		
        {
            if (AdsManager.instance)
            {
                AdsManager.instance.RequestInterstitial();
            }
            Time.timeScale = 0;
        }
		
	}

	/// <summary>
	/// Turning the image off before turning it on re-enables it even when it is already showing.
	/// </summary>
	public void ShowScarOnHit()
	{
		int i = Random.Range(0, scarImage.Length);
		scarImage[i].SetActive(false);
		scarImage[i].SetActive(true);
	}
	
	public void ShowHeadShot()
	{
		headShot.SetActive(false);
		headShot.SetActive(true);
	}
	
	public void SaveScore()
	{
		// Saves only a strictly higher count, so a tie leaves the stored score and its text
		// unchanged.
		if(monstersKilled > PlayerPrefs.GetInt("highscore"))
		{
			PlayerPrefs.SetInt( "highscore", monstersKilled );
			highScore.text = ""+ PlayerPrefs.GetInt( "highscore" );
		}
		
		
	}
	
	public void DisableHint()
	{
		hintImage.SetActive(false);
	}
	
	/// <summary>
	/// Works like SetUiPanels but does not record which panel is shown.
	/// </summary>
	public void ShowSpecsPanel(int value)
	{
		for(int i = 0; i < specsPanels.Length; i++)
		{
			if(i == value)
			{
				specsPanels[i].SetActive(true);
				
			}
			else
				specsPanels[i].SetActive(false);
		}
	}

	public Image loadingBar;
	public Image timeIndicator;
	IEnumerator LevelLoad (string levelName) 
	{
		isLoading = true;
		loadingProgress = Application.LoadLevelAsync (levelName);
        SetUiPanels(11);
        yield return loadingProgress;
	}

	private bool isLoading;
	AsyncOperation loadingProgress;

	/// <summary>
	/// Waits half a second of scaled time, then enables the level's animals and the action camera.
	/// </summary>
	IEnumerator ActivateAnimal()
	{
		yield return new WaitForSeconds(0.5f);
		LevelManager.instance.animalParentObj.SetActive (true);
		actionCam.SetActive(true);
		
	}
    
}
