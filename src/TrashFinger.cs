/*
 * Moves a guide finger in UI space from the screen projection of the guide manager's trash start
 * to a fixed end transform, repeating every 0.8 s of real time. When the start object is gone, it
 * marks the trash guide done and hides its parent. Screen pixels are scaled to a 750-unit
 * reference width or a 1334-unit reference height, depending on aspect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TrashFinger : MonoBehaviour
{
    [HideInInspector]
    public Transform start;
    /// <summary>
    /// Unlike start, this endpoint is assigned in the inspector and never read from the guide
    /// manager.
    /// </summary>
    public Transform end;

    public void ReMove()
    {
        this.StopCoroutine("Move");
        this.transform.DOKill();
        this.StartCoroutine("Move");
    }
    IEnumerator Move()
    {
        start = GuideManager.Instance.trashStart;
        while (true)
        {
            if (start == null)
            {
                PlayerPrefs.SetInt("TrashGuide", 1);
                this.transform.parent.gameObject.SetActive(false);
                yield break;
            }
            // Screens more than 1.75 times taller than wide scale by width, so 750 px maps to 750
            // units. Other screens scale by height to 1334. For a 1080x2340 screen (ratio 2.17),
            // the factor is 750/1080 ≈ 0.694, so a point 540 px right of center lands at x 375.
            if(Screen.height*1f/Screen.width > 1.75f)
            {
                float ratio = (750 / (float)Screen.width);
                transform.localPosition = Camera.main.WorldToScreenPoint(start.position)*ratio - new Vector3(Screen.width / 2, Screen.height / 2, 0) * ratio;
                transform.DOLocalMove(Camera.main.WorldToScreenPoint(end.position)* ratio - new Vector3(Screen.width / 2, Screen.height / 2, 0) * ratio, 0.8f).OnComplete(() => {
                    transform.localPosition = Camera.main.WorldToScreenPoint(start.position)* ratio - new Vector3(Screen.width / 2, Screen.height / 2, 0) * ratio;
                }).SetUpdate(true);
            }
            else
            {
                // Subtracting half the screen size measures positions from the screen center
                // before scaling.
                transform.localPosition = (Camera.main.WorldToScreenPoint(start.position) - new Vector3(Screen.width / 2, Screen.height / 2, 0)) * 1334 / Screen.height;
                transform.DOLocalMove((Camera.main.WorldToScreenPoint(end.position) - new Vector3(Screen.width / 2, Screen.height / 2, 0)) * 1334 / Screen.height, 0.8f).OnComplete(() => {
                    transform.localPosition = (Camera.main.WorldToScreenPoint(start.position) - new Vector3(Screen.width / 2, Screen.height / 2, 0)) * 1334 / Screen.height;
                }).SetUpdate(true);
            }
            // Realtime waits and SetUpdate(true) tweens keep the finger moving while
            // Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.8f);
        }
    }
}
