/*
 * Hides its object 1.5 seconds after each enabling, on real time so it still hides while paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FullTip : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(HideSelf());
    }

    IEnumerator HideSelf()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        gameObject.SetActive(false);
    }
}
