/*
 * Wobbles the object with a 5-degree z-axis punch lasting one second, repeated every 1.3 seconds
 * while enabled.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Punch : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(DoPunch(1));
    }

    IEnumerator DoPunch(float time)
    {
        while (true)
        {
            transform.DOPunchRotation(new Vector3(0, 0, 5), time, 5, 1);
            yield return new WaitForSeconds(time + 0.3f);
        }
    }
}
