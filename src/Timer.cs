/*
 * Holds the remaining speed-up time in moneyTimeInt, counts it down once per real second, and
 * saves it to PlayerPrefs on quit or when the app is paused. Start subscribes the finish handler
 * that clears ShootShop3D's speed-up, then subtracts the offline time from the saved balance. If
 * time remains, it resumes speed-up and the countdown; otherwise it zeroes the saved value.
 * StartCountDown replaces any running countdown, and TimeFinish fires when the countdown reaches
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class Timer : MonoBehaviour
{
    private static Timer instance;
    public static Timer Instance
    {
        get
        {
            return instance;
        }
    }
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 加速时间
    /// </summary>
    [HideInInspector]
    public int moneyTimeInt;
    public delegate void TimeFinishDe();
    public event TimeFinishDe TimeFinish;

    // Start is called before the first frame update
    void Start()
    {
        TimeFinish += () =>
        {
            ShootShop3D.Instance.speedUp = false;
            ShootShop3D.Instance.speed = 1;
            moneyTimeInt = 0;
        };


        //计算离线时间
        int offlineTime = OfflineReward.Instance.OfflineTime_Seconds();

        //计算余额时间，继续开启倒计时
        moneyTimeInt = PlayerPrefs.GetInt("moneyTimeInt", 0);
        if (moneyTimeInt != 0)
        {
            if (moneyTimeInt > offlineTime)
            {
                // For example, a saved 300 with 120 s offline resumes at 180; 300 s or more
                // offline clears the balance instead.
                moneyTimeInt -= offlineTime;
                ShootShop3D.Instance.StartSpeedUp();
                StartCountDown(moneyTimeInt);
            }
            else
            {
                moneyTimeInt = 0;
                PlayerPrefs.SetInt("moneyTimeInt", 0);
            }
        }
    }

    private IEnumerator coroutine;

    public void StartCountDown(float time)
    {
        if (coroutine != null)
        {
            // Stops the previous countdown so two loops never decrement moneyTimeInt together.
            StopCoroutine(coroutine);
        }
        coroutine = CountDown(time);
        StartCoroutine(coroutine);
    }


    //格式化时间
    public string FormatTime(int totalSeconds)
    {
        // Only minutes and seconds go into the string. For example, 125 gives Mins 2 and Secs 5,
        // which formats as "02:05".
        int Hours = totalSeconds / 3600;
        int Mins = (totalSeconds - Hours * 3600) / 60;

        string MinsStr = (Mins < 10) ? "0" + Mins : Mins.ToString();

        int Secs = totalSeconds - Hours * 3600 - Mins * 60;
        string SecsStr = (Secs < 10) ? "0" + Secs : Secs.ToString();

        return string.Format("{0}:{1}", MinsStr, SecsStr);
    }

    private IEnumerator CountDown(float time)
    {
        while (time > 0)
        {
            // Decrements before each wait. Starting from 3, moneyTimeInt becomes 2, 1 and 0, and
            // TimeFinish fires after the third real-time second.
            time-= 1;
            moneyTimeInt = (int)time;
            yield return new WaitForSecondsRealtime(1f);
        }
        if (TimeFinish != null)
        {
            TimeFinish.Invoke();
        }
    }

    void OnApplicationQuit()
    {
        //保存余额时间
        PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            // Saves only when the app goes to the background, not when it resumes.
            PlayerPrefs.SetInt("moneyTimeInt", moneyTimeInt);
        }
    }
}
