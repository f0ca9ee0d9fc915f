/*
 * Shows a drag hint by tweening a finger between two world objects drawn in UI space. Each
 * 0.8-second pass turns the start and end positions into screen points, maps them to the finger's
 * local space and moves the finger between them. Start is read from GuideManager once each time
 * the coroutine starts. When start becomes null, the drag guide is saved as done, a new brick is
 * generated and the finger's parent is hidden, which ends the loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class DragFinger : MonoBehaviour {

    [HideInInspector]
    public Transform start;
    public Transform end;

    public void ReMove()
    {
        // The coroutine is stopped by name, which only matches one started by name, so
        // StartCoroutine below also uses the string. DOKill drops a move still running so the old
        // and new tweens do not overlap.
        StopCoroutine("Move");
        transform.DOKill();
        StartCoroutine("Move");
    }

    IEnumerator Move()
    {
        start = GuideManager.Instance.draggStart;

        while (true)
        {
            if (start == null)
            {
                // A null start means the dragged object is gone, so the guide counts as finished.
                PlayerPrefs.SetInt("DragGuide", 1);
                BrickGenerate.Instance.GenerateNewBrick();
                transform.parent.gameObject.SetActive(false);
                yield break;
            }

            // Tall screens are scaled by width against a 750-wide reference, and the rest by
            // height against 1334. For example, 1080x1920 gives 1.78, so the ratio is 750/1080,
            // about 0.694.
            if(Screen.height*1f / Screen.width > 1.75f)
            {
                float ratio = 750f / (float)(Screen.width);
                // Subtracting half the screen size moves the origin to the screen centre before
                // scaling. Screen.width / 2 is integer division.
                transform.localPosition = Camera.main.WorldToScreenPoint(
                  start.position) * ratio - new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0) * ratio;
                transform.DOLocalMove(Camera.main.WorldToScreenPoint(
                    end.position) * ratio - new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0) * ratio, 0.8f).OnComplete(() =>
                    {
                        // The screen point is computed again on completion, so the finger resets
                        // to where the start object is now; a start destroyed meanwhile is left to
                        // the loop's check.
                        if (start == null) return;
                        transform.localPosition = Camera.main.WorldToScreenPoint(
                                start.position) * ratio - new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0) * ratio;
                    });
            }
            else
            {
                transform.localPosition = (Camera.main.WorldToScreenPoint(
                  start.position) - new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0)) * 1334 / (float)(Screen.height);
                transform.DOLocalMove((Camera.main.WorldToScreenPoint(
                    end.position) - new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0)) * 1334 / (float)(Screen.height), 0.8f).OnComplete(() =>
                    {
                        if (start == null) return;
                        transform.localPosition = (Camera.main.WorldToScreenPoint(
                                start.position) - new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0)) * 1334 / (float)(Screen.height);
                    });
            }

            // The wait equals the tween's duration, so a new pass begins as the previous move
            // ends.
            yield return new WaitForSeconds(0.8f);
        }
    }
}
