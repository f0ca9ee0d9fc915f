/*
 * Drives two independent pulsing warnings: one on the alarm/line sprites and one on the
 * ioAlarm/ioLine sprites. Each has its own coroutine and running flag, and both share one set of
 * colors built in Start. Battle triggers reach it through the static Instance assigned in Awake.
 * Each loop fades in over 0.5 s, fades out when that tween completes, and repeats every second.
 * Each stop method clears its flag, stops its coroutine by name and fades its pair out over 0.2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BattleAlarm : MonoBehaviour
{
    public SpriteRenderer alarm, line, ioAlarm, ioLine;

    Color alarmColor, lineColor, hideAlarm, hideLine;

    bool isAlarm = false, ioIsAlarm = false;

    private static BattleAlarm instance;
    public static BattleAlarm Instance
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

            alarm.DOColor(alarmColor, 0.5f).OnComplete(() => {

                line.DOColor(hideLine, 0.5f);
                alarm.DOColor(hideAlarm, 0.5f);
            });

            yield return new WaitForSeconds(1f);
        }

    }

    /// <summary>
    /// Runs the same cycle as AlarmIe but on the io pair, so stopping one side leaves the other
    /// running.
    /// </summary>
    IEnumerator IOAlarmIe()
    {
        while (true)
        {
            ioLine.DOColor(lineColor, 0.5f);

            ioAlarm.DOColor(alarmColor, 0.5f).OnComplete(() => {

                ioLine.DOColor(hideLine, 0.5f);
                ioAlarm.DOColor(hideAlarm, 0.5f);
            });

            yield return new WaitForSeconds(1f);
        }

    }


    public void StartAlarm()
    {
        if (!isAlarm)
        {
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

    public void IOStartAlarm()
    {
        if (!ioIsAlarm)
        {
            // This name must match the string in IOStopAlarm for the stop call to find the
            // coroutine.
            StartCoroutine("IOAlarmIe");
            ioIsAlarm = true;
        }

    }

    public void IOStopAlarm()
    {
        ioIsAlarm = false;
        StopCoroutine("IOAlarmIe");
        ioLine.DOColor(hideLine, 0.2f);
        ioAlarm.DOColor(hideAlarm, 0.2f);
    }

}
