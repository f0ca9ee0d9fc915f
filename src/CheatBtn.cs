/*
 * Opens the cheat panel after a secret tap pattern. StartCheat launches a coroutine that zeroes
 * three counters and polls them every 0.1 s of real time. The panel is activated once the three
 * buttons have been tapped exactly 6, 2 and 8 times.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheatBtn : MonoBehaviour
{
    private int point1 = 0;
    private int point2 = 0;
    private int point3 = 0;
    private bool cheating = false;
    public GameObject cheat;

    private void OnEnable()
    {
        point1 = 0;
        point2 = 0;
        point3 = 0;
    }

    private void OnDisable()
    {
        this.StopCoroutine("CheckPoint");
    }

    public void StartCheat()
    {
        this.StartCoroutine("CheckPoint");
    }

    public void OnPoint1()
    {
        point1++;
    }

    public void OnPoint2()
    {
        point2++;
    }

    public void OnPoint3()
    {
        point3++;
    }

    IEnumerator CheckPoint()
    {
        point1 = 0;
        point2 = 0;
        point3 = 0;

        while (true)
        {
            // Counts must match exactly, so one extra tap on any button overshoots and keeps the
            // panel closed. The counters only reset when StartCheat runs again or the object is
            // re-enabled.
            if (point1 == 6 && point2 == 2 && point3 == 8)
            {
                cheat.SetActive(true);
                cheating = false;
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }
}
