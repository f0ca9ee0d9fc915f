/*
 * Wobbles the object around Z for as long as it is enabled. Every 2 seconds it starts a punch
 * rotation, then replays it with From() when that finishes.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ChallengeTip : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        while (true)
        {
            transform.DOPunchRotation(new Vector3(0, 0, 40), 1, 4, 1).SetEase(Ease.Linear).OnComplete(()=>
            {
                transform.DOPunchRotation(new Vector3(0, 0, 40), 1, 4, 1).SetEase(Ease.Linear).From();
            });
            yield return new WaitForSeconds(2);
        }
    }
}
