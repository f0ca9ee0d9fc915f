/*
 * Drives one challenge level button from the saved highest unlocked level, and starts that level
 * when it is clicked. A start spends one of three stored tries or, once none are left, goes
 * through a rewarded ad popup. Either way it runs through Challenge's mask: a finish handler is
 * attached, then the mask is played, and the handler rebuilds the scene for this level.
 */
using MarchingBytes;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeManager : MonoBehaviour
{
    public int lv;
    public GameObject owner;
    public GameObject unlock;
    public Button normalBtn;
    public Button ownerBtn;

    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        // Levels above maxLv show the lock, levels below show the owned mark with the button
        // disabled, and only lv equal to maxLv gets a clickable button; e.g. with maxLv 3, level 5
        // is locked, level 2 owned, level 3 playable.
        int maxLv = PlayerPrefs.GetInt("maxUnLockLv", 1);
        if (maxLv < lv)
        {
            unlock.SetActive(true);
            owner.SetActive(false);
        }
        else
        {
            unlock.SetActive(false);
            owner.SetActive(true);
            normalBtn.interactable = false;
            if (lv == maxLv)
            {
                unlock.SetActive(false);
                owner.SetActive(false);
                // Init runs on every OnEnable, so the listener is removed before it is added to
                // keep a single DoMask per click.
                normalBtn.onClick.RemoveListener(DoMask);
                normalBtn.onClick.AddListener(DoMask);
                normalBtn.interactable = true;
            }
        }
    }

    private void DoMask()
    {
        // remain is read at click time and captured by the handler, so the saved count and the
        // retry label both become remain minus one, e.g. 3 becomes "2/3".
        int remain = PlayerPrefs.GetInt("RemainChallenge", 3);
        if (remain > 0)
        {
            Challenge.Instance.DoNullMask();
            Challenge.Instance.MaskFinish += delegate
            {
                Challenge.Instance.DestroyScene();
                Challenge.Instance.GenerateChallengeLv(lv);
                Challenge.Instance.curLv = lv;
                PlayerPrefs.SetInt("RemainChallenge", remain - 1);
                Challenge.Instance.retry.text = (remain - 1) + "/3";
            };
            Challenge.Instance.DoMask();
        }
        else
        {
            AdRetry();
        }
    }

    private void AdRetry()
    {
        GameObject pop = Instantiate(Challenge.Instance.RetryPop, GameObject.Find("Canvas").transform);
        if (!TTADManager.Instance.couldShow)
        {
            pop.transform.Find("yes").GetComponent<Button>().interactable = false;
        }
        pop.transform.Find("yes").GetComponent<Button>().onClick.AddListener(
                    () =>
                    {
                        TTADManager.Instance.Ad_Show_Event("challenge");
                        TTADManager.Instance.Ad_Button_Click("challenge");
                        TTADManager.Instance.AutoShowReward();
                        TTADManager.Instance.CheckRewardEvent();
                        TTADManager.Instance.RewardFinish += delegate
                        {
                            TTADManager.Instance.Ad_View("challenge");
                            Challenge.Instance.DoNullMask();
                            Challenge.Instance.MaskFinish += delegate
                            {
                                Challenge.Instance.DestroyScene();
                                Challenge.Instance.GenerateChallengeLv(lv);
                                Challenge.Instance.curLv = lv;
                                Destroy(pop);
                            };
                            Challenge.Instance.DoMask();
                        };
                    });
        pop.transform.Find("no").GetComponent<Button>().onClick.AddListener(
                    () =>
                    {
                        Destroy(pop);
                    });
    }
}
