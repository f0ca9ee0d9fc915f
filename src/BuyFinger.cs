/*
 * Loops a finger hint from start to end. Each pass is a 0.8-second DOTween move that snaps back to
 * start when it completes. ReMove restarts the loop from scratch.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BuyFinger : MonoBehaviour
{

    public Transform start, end;

    public void ReMove()
    {
        StopCoroutine("Move");
        transform.DOKill();
        StartCoroutine("Move");
    }

    IEnumerator Move()
    {
        while (true)
        {
            transform.DOMove(end.position, 0.8f).OnComplete(()=> 
            {
                transform.position = start.position;
            });


            yield return new WaitForSeconds(0.8f);

        }
    }
}
