/*
 * Lets the player aim by holding a pointer on this UI element. Pressing spawns an aim marker two
 * units above the point where a ray from the cursor hits an object tagged "floor", and a coroutine
 * moves the marker with the cursor every frame. While BattleTargeting's targeting_self flag is
 * set, a second coroutine checks every 0.1 s that the cursor stays between the screen heights of
 * down and up. It releases the aim if the cursor leaves that band. Releasing clears the flag, asks
 * Progress to rotate the fort and destroys the marker.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class TargetingSelf : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private GameObject aimTemp;
    public GameObject aim;
    public Transform down;
    public Transform up;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only one marker exists at a time; a press while one exists is ignored.
        if (aimTemp)
        {
            return;
        }

        Vector3 mousePos = GetMousPos();

        if (BattleTargeting.Instance)
        {
            BattleTargeting.Instance.targeting_self = true;

            if (GuideManager.Instance.aimGuiding)
            {
                GuideManager.Instance.StopAimGuide();
                Time.timeScale = 1.0f;
            }
            // Any press while BattleTargeting exists marks the aim guide as done.
            PlayerPrefs.SetInt("AimGuide", 1);
        }

        aimTemp = Instantiate(aim, mousePos + Vector3.up * 2, Quaternion.identity);

        // Both coroutines are started by name so that StopCoroutine("AimFollow") can stop the
        // follower.
        StartCoroutine("AimFollow");
        StartCoroutine("CheckAim");
    }

    private IEnumerator AimFollow()
    {
        Transform trans = aimTemp.transform;

        while (true)
        {
            Vector3 mousePos = GetMousPos();
            trans.position = mousePos + Vector3.up * 2;
            yield return null;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!aimTemp)
        {
            return;
        }
        
        if (BattleTargeting.Instance)
        {
            BattleTargeting.Instance.targeting_self = false;
        }
        if (Progress.Instance)
        {
            Progress.Instance.RotateFort();
        }

        StopCoroutine("AimFollow");
        Destroy(aimTemp);
    }

    /// <summary>
    /// Same steps as the pointer-up handler, callable without event data, as CheckAim does.
    /// </summary>
    public void OnPointerUp()
    {
        if (!aimTemp)
        {
            return;
        }

        if (BattleTargeting.Instance)
        {
            BattleTargeting.Instance.targeting_self = false;
        }
        if (Progress.Instance)
        {
            Progress.Instance.RotateFort();
        }

        StopCoroutine("AimFollow");
        Destroy(aimTemp);
    }

    IEnumerator CheckAim()
    {
        while (true)
        {
            // The loop ends once targeting_self is false, so it stops within 0.1 s after a
            // release.
            if (BattleTargeting.Instance && BattleTargeting.Instance.targeting_self)
            {
                // Only screen y is compared; x is not bounded.
                float mousePos = Input.mousePosition.y;
                float aimDown = Camera.main.WorldToScreenPoint(down.position).y;
                float aimUp = Camera.main.WorldToScreenPoint(up.position).y;

                if (mousePos < aimDown || mousePos > aimUp)
                {
                    OnPointerUp();
                }
            }
            else
            {
                yield break;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private Vector3 GetMousPos()
    {
        Vector3 pos = Vector3.zero;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        foreach (RaycastHit hit in hits)
        {
            if (hit.transform.tag == "floor")
            {
                return hit.point;
            }
        }

        // With no floor hit, the marker goes two units above the world origin.
        return Vector3.zero;
    }
}
