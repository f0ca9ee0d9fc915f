/*
 * Runs the same pulse loop and start/stop guard as the sprite alarm, but on UI Image components
 * and with stronger visible alphas. It has no static instance, so callers need a direct reference
 * to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Alarm_Challenge : MonoBehaviour
{
    public Image alarm, line;

    Color alarmColor, lineColor, hideAlarm, hideLine;

    bool isAlarm = false;
    // Start is called before the first frame update
    void Start()
    {
        alarmColor = new Color(0.41568628f, 0.078431375f, 0.078431375f, 0.40392157f);
        lineColor = new Color(0.77254903f, 0.105882354f, 0.105882354f, 1f);
        hideAlarm = new Color(0.41568628f, 0.078431375f, 0.078431375f, 0);
        hideLine = new Color(0.77254903f, 0.105882354f, 0.105882354f, 0);
    }

    IEnumerator AlarmIe()
    {
        while (true)
        {
            line.DOColor(lineColor, 0.5f);

            alarm.DOColor(alarmColor, 0.5f).OnComplete(() => {

                line.DOColor(hideAlarm, 0.5f);
                alarm.DOColor(hideLine, 0.5f);
            });

            yield return new WaitForSeconds(1f);
        }

    }


    public void StartAlarm()
    {
        if (!isAlarm)
        {
            // Started by string name so that StopAlarm can stop it with the same name, and isAlarm
            // keeps repeated calls from stacking loops.
            StartCoroutine("AlarmIe");
            isAlarm = true;
        }

    }

    public void StopAlarm()
    {
        isAlarm = false;
        StopCoroutine("AlarmIe");
        line.DOColor(hideAlarm, 0.2f);
        alarm.DOColor(hideLine, 0.2f);
    }

}
