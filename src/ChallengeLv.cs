/*
 * Starts this cell's level when it is tapped. A release within 2 pixels of the press, with no
 * popup open and outside a 0.2 s cooldown, replaces MaskFinish with a handler and plays the mask
 * fade. The handler destroys the current level, spawns level lv, records it as curLv and refreshes
 * the texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeLv : MonoBehaviour
{
    public int lv;
    private Vector3 mousePos;
    private bool down;

    private void OnMouseDown()
    {
        mousePos = Input.mousePosition;
    }

    private void OnMouseUp()
    {
        if (Challenge.Instance.popCount > 0)
        {
            return;
        }
        if (down)
        {
            return;
        }
        // down blocks repeat taps until MouseCd clears it 0.2 s later, even when the tap is
        // rejected.
        down = true;
        StartCoroutine(MouseCd());
        // Pointer movement of 2 pixels or more between press and release is not treated as a tap.
        if (Vector3.Distance(mousePos, Input.mousePosition) < 2)
        {
            Challenge.Instance.DoNullMask();
            Challenge.Instance.MaskFinish += () =>
            {
                Challenge.Instance.DestroyScene();
                Challenge.Instance.GenerateChallengeLv(lv);
                Challenge.Instance.curLv = lv;
                Challenge.Instance.UpdateUI();
            };
            Challenge.Instance.DoMask();
        }
    }

    private GameObject go;
    private void AdRetry()
    {

        // Raising popCount blocks cell taps while the retry popup is open. Each close path
        // destroys the popup and calls PopJ 0.2 s later to lower the count again.
        Challenge.Instance.popCount++;
        go = Instantiate(Challenge.Instance.RetryPop, GameObject.Find("Canvas").transform);
        go.transform.Find("yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (TTADManager.Instance.couldShow)
            {
                TTADManager.Instance.Ad_Show_Event("challenge");
                TTADManager.Instance.Ad_Button_Click("challenge");
                TTADManager.Instance.AutoShowReward();
                TTADManager.Instance.CheckRewardEvent();
                // The level reload runs only in RewardFinish, after the rewarded ad completes.
                // When couldShow is false, a star tip is shown instead.
                TTADManager.Instance.RewardFinish += () =>
                {
                    TTADManager.Instance.Ad_View("challenge");
                    Challenge.Instance.DoNullMask();
                    Challenge.Instance.MaskFinish += () =>
                    {
                        Challenge.Instance.DestroyScene();
                        Challenge.Instance.GenerateChallengeLv(lv);
                        Challenge.Instance.curLv = lv;
                        Destroy(go);
                        Invoke("PopJ", 0.2f);
                    };
                    Challenge.Instance.DoMask();
                };
            }
            else
            {
                TipPop.GenerateStarTip(2);
            }
        });

        go.transform.Find("no").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(go);
            Invoke("PopJ", 0.2f);
        });
    }

    private void PopJ()
    {
        Challenge.Instance.popCount--;
    }

    IEnumerator MouseCd()
    {
        yield return new WaitForSeconds(0.2f);
        down = false;
    }
}
