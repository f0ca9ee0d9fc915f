/*
 * Drives the UFO. After a delay it flies from initPos along two jittered paths and back, then
 * waits and flies again; clicking it opens the EventPop reward popup. Control passes through
 * Invoke-scheduled StartMove calls, the EventMove coroutine and DelayMove calls from the popup,
 * and disabling this object cancels all pending invokes. It also decides when to start the UFO
 * tutorial, which needs the UFO on screen and no other guide running.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Eventt : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last Eventt to wake becomes the instance.
    /// </summary>
    private static Eventt instance;

    public static Eventt Instance
    {
        get
        {
            return instance;
        }
    }

    public Transform initPos;
    public Transform[] pathPos;
    public Transform[] path2Pos;
    private Vector3[] path;
    private Vector3[] path2;
    private bool ufoOpening;

    /// <summary>
    /// Set by CheckUfoVisible when the UFO's renderer enters or leaves a camera's view.
    /// </summary>
    [HideInInspector]
    public bool inCamera;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        path = new Vector3[pathPos.Length];
        path2 = new Vector3[path2Pos.Length];
        for (int i = 0; i < pathPos.Length; i++)
        {
            // Random.Range with ints excludes the maximum, so each point gets a z offset from -10
            // to 9.
            path[i] = pathPos[i].position + new Vector3(0, 0, Random.Range(-10,10));
        }
        for (int i = 0; i < path2Pos.Length; i++)
        {
            path2[i] = path2Pos[i].position + new Vector3(0, 0, Random.Range(-10, 10));
        }

        // The first flight starts 50 seconds after enabling.
        Invoke("StartMove", 50);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    public GameObject eventPop;

    private void OnMouseDown()
    {
        // Clicks are ignored while another popup is counted as open.
        if (Gold.Instance.popCount > 0)
        {
            return;
        }

        // Picks 1 or 2, since the int maximum is excluded.
        int n = Random.Range(1, 3);

        if (GuideManager.Instance.ufoGuiding)
        {
            GuideManager.Instance.StopUFOGuide();
            Time.timeScale = 1;
            // During the guide, the package panel is always shown and marked free.
            n = 1;
            if (n == 1)
            {
                eventPop.GetComponent<EventPop>().free_package.SetActive(true);
            }
            else if (n == 2)
            {
                eventPop.GetComponent<EventPop>().free_earning.SetActive(true);
            }
        }

        // Marks the guide as done, so CheckUFOGuide never starts it again.
        PlayerPrefs.SetInt("UFOGuide", 1);
        ufoOpening = true;

        eventPop.GetComponent<EventPop>().type = n;
        eventPop.SetActive(true);

        transform.DOKill();
        // Stopping by name works because StartMove starts the coroutine by the same string.
        StopCoroutine("EventMove");

        // Uses unscaled time because the popup has set timeScale to 0.
        transform.DOMove(initPos.position, 0.5f).SetUpdate(true);
    }

    

    private IEnumerator EventMove()
    {
        transform.position = initPos.position;

        transform.DOMove(pathPos[0].position, 0.5f);
        int num = 0;
        yield return new WaitForSeconds(0.5f);
        // The loop body runs once, since num becomes 1 after the first pass. Each 6-second path
        // tween is followed by an 8-second wait.
        do
        {

            transform.DOPath(path, 6f, PathType.Linear, PathMode.Sidescroller2D, 10).SetEase(Ease.Linear).OnComplete(
                delegate
                {

                }
               );
            yield return new WaitForSeconds(8f);


            transform.DOPath(path2, 6f, PathType.Linear, PathMode.Sidescroller2D, 10).SetEase(Ease.Linear).OnComplete(
                delegate
                {

                }
               );
            yield return new WaitForSeconds(8f);
            num++;

        } while (num < 1);

        transform.DOMove(initPos.position, 0.5f);

        // Rerolls the z offsets, so the next flight takes a slightly different path.
        ResetPath();

        // The next flight starts 90 seconds later, unless a click stopped this coroutine first.
        Invoke("StartMove",90);

        yield return null;
    }

    private void StartMove()
    {
        StartCoroutine("EventMove");
        CheckUFOGuide();
    }

    private void CheckUFOGuide()
    {
        if (!ufoOpening && PlayerPrefs.GetInt("UFOGuide", 0) == 0)
        {
            // Retries every 2 seconds while another guide runs or the UFO is off screen.
            if (GuideManager.Instance.mergeGuiding || GuideManager.Instance.dragGuiding || GuideManager.Instance.buyGuiding || !inCamera)
            {
                Invoke("CheckUFOGuide",2);
                return;
            }

            GuideManager.Instance.ufoGuiding = true;
            Invoke("PopUFOGuide", 1);
        }
    }

    private void PopUFOGuide()
    {
        // Closes the shop and the menu before the guide pauses the game.
        ShootShop3D.Instance.OnShopBackBtn();
        Menu3D.Instance.CloseMenu();

        GuideManager.Instance.UFOGuide();
        Time.timeScale =0;
    }


    public void DelayMove()
    {
        // Called after a popup reward, so the next flight starts 140 seconds later.
        Invoke("StartMove",140);
    }

    private void ResetPath()
    {
        for (int i = 0; i < pathPos.Length; i++)
        {
            path[i] = pathPos[i].position + new Vector3(0, 0, Random.Range(-10, 10));
        }
        for (int i = 0; i < path2Pos.Length; i++)
        {
            path2[i] = path2Pos[i].position + new Vector3(0, 0, Random.Range(-10, 10));
        }
    }
}
