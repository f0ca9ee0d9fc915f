/*
 * Pulses two sprites by tweening their colors between a hidden tint and a faint visible tint once
 * a second until stopped, with a static Instance set in Awake so triggers can reach it. Start
 * builds the shown and hidden colors, which share their RGB values and differ only in alpha.
 * StartAlarm launches the looping coroutine once, and StopAlarm ends it and fades both sprites out
 * over 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Alarm : MonoBehaviour
{
    public SpriteRenderer alarm,line;

    Color alarmColor , lineColor, hideAlarm, hideLine;

    bool isAlarm = false;

    private static Alarm instance;
    public static Alarm Instance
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

    // Start is called before the first frame update
    void Start()
    {
        alarmColor = new Color(0.41568628f, 0.078431375f, 0.078431375f, 0.11764706f);
        lineColor = new Color(0.77254903f, 0.105882354f, 0.105882354f, 0.11764706f);
        hideAlarm = new Color(0.41568628f, 0.078431375f, 0.078431375f, 0);
        hideLine = new Color(0.77254903f, 0.105882354f, 0.105882354f, 0);
    }

    IEnumerator AlarmIe()
    {
        while (true)
        {
            line.DOColor(lineColor, 0.5f);

            // The fade-out is chained to the alarm tween's completion, so each cycle is 0.5 s in
            // and 0.5 s out, which matches the 1 s wait below.
            alarm.DOColor(alarmColor, 0.5f).OnComplete(() => {

                line.DOColor(hideLine, 0.5f);
                alarm.DOColor(hideAlarm, 0.5f);
            });

            yield return new WaitForSeconds(1f);
        }

    }


    public void StartAlarm()
    {
        if (!isAlarm)
        {
            // The coroutine is started by name so that StopCoroutine("AlarmIe") can find it, and
            // the flag keeps repeated triggers from running two loops at once.
            StartCoroutine("AlarmIe");
            isAlarm = true;
        }
        
    }

    public void StopAlarm()
    {
        isAlarm = false;
        StopCoroutine("AlarmIe");
        line.DOColor(hideLine, 0.2f);
        alarm.DOColor(hideAlarm, 0.2f);
    }



}
