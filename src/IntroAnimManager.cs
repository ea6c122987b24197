/*
 * Plays a timed intro by revealing preset scene objects one after another from a coroutine. It
 * then records the intro flags in PlayerPrefs and loads build index 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroAnimManager : MonoBehaviour
{
    public GameObject image1;

    public GameObject image2;

    public GameObject message;

    public GameObject reply;

    public GameObject phone;

    public GameObject phoneRing;

    public GameObject text1;

    public GameObject text2;

    public GameObject musicAd;

    private void Awake()
    {
        // Hidden in Awake so it is already off before any Start in the scene runs.
        musicAd.SetActive(false);
    }

    // Use this for initialization
    void Start ()
    {
        image1.SetActive(false);
        image2.SetActive(false);
        message.SetActive(false);
        reply.SetActive(false);
        phone.SetActive(false);
        phoneRing.SetActive(false);
        text1.SetActive(false);
        text2.SetActive(false);
        StartCoroutine("PlayIntroAnimation");
    }

    /// <summary>
    /// The waits add up so objects appear at 2, 5, 10, 12, 13, 14 and 18 seconds, and the next
    /// scene loads at 19.5 seconds.
    /// </summary>
    IEnumerator PlayIntroAnimation()
    {
        yield return new WaitForSeconds(2.0f);
        image1.SetActive(true);
        phone.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        phoneRing.SetActive(true);
        yield return new WaitForSeconds(5.0f);

        image2.SetActive(true);
        phoneRing.SetActive(false);
        phone.SetActive(false);
        yield return new WaitForSeconds(2.0f);
        
        message.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        text1.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        text2.SetActive(true);
        yield return new WaitForSeconds(4.0f);
        
        reply.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        // Set only after the whole sequence has played, just before the scene load.
        PlayerPrefs.SetInt("fisrtplay", 1);
        PlayerPrefs.SetInt("gamestart", 0);
        SceneManager.LoadSceneAsync(0);
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
