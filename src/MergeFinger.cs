/*
 * Drives a guide finger that slides again and again from the guide manager's drag start to its
 * drag end, raised by (0,3,3) in world space. When either endpoint is gone, the finger completes
 * the merge and drag guides. ReMove restarts the loop from scratch, and StopMove halts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MergeFinger : MonoBehaviour
{

    [HideInInspector]
    public Transform start;
    [HideInInspector]
    public Transform end;

    public void ReMove()
    {
        // Stopping the coroutine and killing tweens first keeps two loops, or two overlapping
        // DOMove tweens, from driving the same transform.
        this.StopCoroutine("Move");
        this.transform.DOKill();
        this.StartCoroutine("Move");
    }

    public void StopMove()
    {
        this.StopCoroutine("Move");
        this.transform.DOKill();
    }

    IEnumerator Move()
    {
        // Endpoints are read once, so the loop ends only when one of these objects is destroyed,
        // which Unity's null comparison reports as null.
        start = GuideManager.Instance.dragStart;
        end = GuideManager.Instance.dragEnd;
        while(true)
        {
            // A missing endpoint ends the guide: both merge and drag guides are marked done, a
            // brick is spawned and the merge step is stopped.
            if(start == null || end == null)
            {
                PlayerPrefs.SetInt("MergeGuide", 1);
                PlayerPrefs.SetInt("DragGuide", 1);
                BrickGenerate.Instance.GenerateNewBrick();
                GuideManager.Instance.StopMergeGuide();
                yield break;
            }
            this.transform.position = start.position + new Vector3(0,3,3);
            this.transform.DOMove(end.position + new Vector3(0, 3, 3), 0.8f).OnComplete(()=> {
                transform.position = start.position + new Vector3(0, 3, 3);
            });
            // The 0.8 s wait matches the tween length, so each pass starts as the previous slide
            // ends.
            yield return new WaitForSeconds(0.8f);
        }
    }
}
