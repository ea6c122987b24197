using System;
using UnityEngine;
using UnityEngine.UI;

public class FindTimeLeft : MonoBehaviour
{
    private static FindTimeLeft Instance;
    private int dateHour;
    private int dateMinute;
    public int time;
    public int finalTimeInSeconds;
    public static FindTimeLeft instance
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
	    getTimer();
	}
    
    /// <summary>
    /// Works from the hour before time, leaving the field as it is, so every call gives the
    /// seconds until the hour time.
    /// </summary>
    public int getTimer()
    {
        int time = this.time - 1;
        dateHour = DateTime.Now.Hour;
        dateMinute = DateTime.Now.Minute;
        int hoursLeft = 0;
        // Wraps past midnight: with time 5 and the hour 22, 5 + 24 - 22 gives 7 hours left.
        if (dateHour <= time)
        {
            hoursLeft = time - dateHour;
        }
        else
        {
            hoursLeft = (time + 24) - dateHour;
        }

        Debug.Log("Hour Left " + hoursLeft * 3600 + " Min Left " + (60 - dateMinute) * 60);
        // Counts minutes up to the next full hour, e.g. at 22:40 with 7 hours: 7*3600 + 20*60 =
        // 26400 seconds.
        finalTimeInSeconds = hoursLeft * 3600 + (60 - dateMinute) * 60;
        // Integer division happens before the float conversion, so seconds are truncated to whole
        // minutes.
        float minutesLeft = finalTimeInSeconds / 60;
        int count = 0;
        while (minutesLeft > 60)
        {
            count++;
            minutesLeft = minutesLeft - 60;
        }

        Debug.Log(":: Hours Left " + count + " Min Left " + minutesLeft + " ::");

        return finalTimeInSeconds;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
