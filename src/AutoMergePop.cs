/*
 * Runs a timed auto-merge boost. A popup sells 600 seconds of it for a rewarded ad, for stars or
 * for free. A real-time countdown coroutine spends the seconds, and while it runs a second
 * coroutine merges one matching pair of forts every 0.8 scaled seconds. remainTime is the state
 * shared by the purchase handlers, AddAutoMerge, the countdown and the two fill bars, which show
 * it as a fraction of 7200. The value is saved to the "AutoMergeTime" pref on quit or pause, and
 * Start resumes it minus the time spent offline.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AutoMergePop : MonoBehaviour
{
    public Text starText;
    /// <summary>
    /// Stays 0 until CheckButton copies the shop's current price into it; OnStarBtn compares the
    /// stored "star" count against it.
    /// </summary>
    private int starPrice;

    public GameObject autoMergePop;
    public Transform popTrans;
    public Button adBtn;
    public Button starBtn;
    public GameObject cdGo;
    public Text cdText;
    [HideInInspector]
    public int remainTime;
    public Image remainFill;
    public Image remainFill2;
    public GameObject freeBtn;

    private static AutoMergePop instance;
    public static AutoMergePop Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // Any script that reaches Instance before this Awake runs gets null.
        instance = this;
    }

    private void Start()
    {
        // A saved 900 with 300 seconds offline resumes at 600. A saved 200 with 300 seconds
        // offline clears the pref and empties the bars.
        int offlineTime = OfflineReward.Instance.OfflineTime_Seconds();
        remainTime = PlayerPrefs.GetInt("AutoMergeTime", 0);
        if (remainTime != 0)
        {
            if (remainTime > offlineTime)
            {
                remainTime -= offlineTime;
                StartAutoMerge(remainTime);
            }
            else
            {
                remainTime = 0;
                PlayerPrefs.SetInt("AutoMergeTime", 0);
                remainFill.fillAmount = 0;
                remainFill2.fillAmount = 0;
            }
        }
        else
        {
            remainFill.fillAmount = 0;
            remainFill2.fillAmount = 0;
        }
    }

    public void OnOpenBtn()
    {
        Gold.Instance.popCount++;
        // Pauses scaled time while the popup is open. SetUpdate(true) keeps the tween running on
        // unscaled time, and From() grows the panel from 0 to its current scale.
        Time.timeScale = 0;
        CheckButton();
        autoMergePop.SetActive(true);
        popTrans.DOScale(0, 0.3f).From().SetUpdate(true).SetEase(Ease.OutBack);
        ShopManager.Instance.commonStar.SetActive(true);
    }

    public void OnCloseBtn()
    {
        // The scale is reset to one after the shrink, so the next From() opens to full size.
        // popCount is decremented here to pair with the increment in OnOpenBtn.
        popTrans.DOScale(0, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            autoMergePop.SetActive(false);
            popTrans.localScale = Vector3.one;
            Gold.Instance.popCount--;
            if (Time.timeScale == 0)
            {
                Time.timeScale = 1;
            }
            ShopManager.Instance.commonStar.SetActive(false);

        });
        // Hidden at once, before the closing tween finishes.
        freeBtn.SetActive(false);
    }

    public void OnAdBtn()
    {
        // The ad is taken from TTADManager when couldShow is set, and from AdMob otherwise. Either
        // route grants 600 seconds once the reward is confirmed.
        if (TTADManager.Instance.couldShow)
        {
            Time.timeScale = 0;
            TTADManager.Instance.Ad_Show_Event("AutoMerge");
            TTADManager.Instance.Ad_Button_Click("AutoMerge");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            // These handlers are added on each call and are not removed in this class.
            TTADManager.Instance.RewardFinish += () =>
            {
                TTADManager.Instance.Ad_View("AutoMerge");
                if (remainTime <= 0)
                {
                    StartAutoMerge(600);
                }
                else
                {
                    AddAutoMerge(600);
                }
                PSManager.Instance.AutoAnima.SetActive(true);
                PlayerPrefs.SetInt("AutoGuide", 1);
            };
            TTADManager.Instance.CheckButton += () =>
            {
                CheckButton();
            };
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("AutoMerge");
            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                Time.timeScale = 0;
                AdMobManager.Instance.rewardBasedVideo.Show();
                AdjustManager.Instance.AdJustEvent_AdShow("AutoMerge");
                // Reset before showing, so OnAdClosed grants only if OnAdRewarded fires during
                // this viewing.
                adreward = false;
                AdMobManager.Instance.rewardBasedVideo.OnAdRewarded +=
                new System.EventHandler<GoogleMobileAds.Api.Reward>(this.RewardBasedVideo_OnAdRewarded);
                AdMobManager.Instance.rewardBasedVideo.OnAdClosed +=
                    new System.EventHandler<System.EventArgs>(this.RewardBasedVideo_OnAdClosed);
            }
            else
            {
                TipPop.GenerateStarTip(2);
            }
        }
    }

    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        // Granting is deferred to close, so the boost starts only after the ad leaves the screen
        // and only if it was rewarded.
        if (adreward)
        {
            if (remainTime <= 0)
            {
                StartAutoMerge(600);
            }
            else
            {
                AddAutoMerge(600);
            }
            PSManager.Instance.AutoAnima.SetActive(true);
            PlayerPrefs.SetInt("AutoGuide", 1);
        }
        // Both handlers are unsubscribed so they fire only for this viewing. Delegates built from
        // the same method and target compare equal, so -= finds them. A new video is then
        // requested for the next tap.
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -=
    new System.EventHandler<GoogleMobileAds.Api.Reward>(this.RewardBasedVideo_OnAdRewarded);
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -=
            new System.EventHandler<System.EventArgs>(this.RewardBasedVideo_OnAdClosed);
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    bool adreward;
    private void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }

    public void OnStarBtn()
    {
        // The balance check reads the "star" pref, while the spending goes through
        // Diamond.UseDiamond.
        if (PlayerPrefs.GetInt("star", 0) >= starPrice)
        {
            Diamond.Instance.UseDiamond(starPrice);
            TTADManager.Instance.Consume_Star("AutoMerge", starPrice);
            AdjustManager.Instance.AdJustEvent_UseStar("AutoMerge", starPrice);
            if (remainTime <= 0)
            {
                StartAutoMerge(600);
            }
            else
            {
                AddAutoMerge(600);
            }
            PSManager.Instance.AutoAnima.SetActive(true);
            PlayerPrefs.SetInt("AutoGuide", 1);
            CheckButton();
        }
        else
        {
            TipPop.GenerateStarTip(1);
        }
    }

    public void OnFreeBtn()
    {
        // No cost or eligibility is checked here. The grant is applied and the popup closes.
        if (remainTime <= 0)
        {
            StartAutoMerge(600);
        }
        else
        {
            AddAutoMerge(600);
        }
        PSManager.Instance.AutoAnima.SetActive(true);
        CheckButton();
        OnCloseBtn();
    }

    public void StartAutoMerge(int time)
    {
        // The coroutine is started by its string name, so only a string StopCoroutine can stop it.
        // StartCoroutine runs AutoMergeCD up to its first yield, so remainTime already equals time
        // when the fill is computed. For example, 600 gives 600 / 7200 ≈ 0.083.
        StopCoroutine("AutoMergeCD");
        StartCoroutine("AutoMergeCD", time);
        remainFill.DOFillAmount((float)remainTime / 7200f, 0.5f).SetUpdate(true);
        remainFill2.DOFillAmount((float)remainTime / 7200f, 0.5f).SetUpdate(true);
    }

    public void AddAutoMerge(int time)
    {
        // Caps the total at 7200 for the 600-second grants used here. 6000 becomes 6600, and 6700
        // jumps straight to 7200.
        if (remainTime > 6600)
        {
            remainTime = 7200;
        }
        else
        {
            remainTime += time;
        }
        remainFill.DOFillAmount((float)remainTime / 7200f, 0.5f).SetUpdate(true);
        remainFill2.DOFillAmount((float)remainTime / 7200f, 0.5f).SetUpdate(true);
    }

    IEnumerator AutoMergeCD(int time)
    {
        // Starts the merge loop. AutoMergeFinish stops it by name when the countdown ends.
        StartCoroutine("AutoMerge");
        remainTime = time;
        while (remainTime > 0)
        {
            cdText.text = Timer.Instance.FormatTime(remainTime);
            // Uses real time, so the countdown keeps going while the popup has timeScale at 0. The
            // merge loop waits in scaled time and therefore pauses.
            yield return new WaitForSecondsRealtime(1f);
            remainFill.fillAmount = (float)remainTime / 7200f;
            remainFill2.fillAmount = (float)remainTime / 7200f;
            remainTime--;
        }
        AutoMergeFinish();
    }

    private void AutoMergeFinish()
    {
        cdText.text = "00:00";
        // Only the merge loop is stopped here; the countdown coroutine ends by itself after this
        // call.
        StopCoroutine("AutoMerge");
    }

    void CheckButton()
    {
        starPrice = ShopManager.Instance.GetStarPrice();
        starText.text = starPrice.ToString();
    }

    private void OnApplicationQuit()
    {
        // Persisting on both quit and pause lets Start subtract the offline time on the next
        // launch.
        PlayerPrefs.SetInt("AutoMergeTime", remainTime);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            PlayerPrefs.SetInt("AutoMergeTime", remainTime);
        }
    }

    IEnumerator AutoMerge()
    {
        while (true)
        {
            // Merges at most one pair per tick.
            yield return new WaitForSeconds(0.8f);
            Transform from = null;
            Transform to = null;
            Transform[] fortArray = Plantform3D.Instance.plantforms_go;
            // Slots 0 to 9 are scanned in order. The first idle (state 0), non-Package fort is
            // paired with the first later idle slot holding a fort of the same name that is not at
            // the last level. If no partner is found, the scan moves on to the next i.
            for (int i = 0; i <= 9; i++)
            {
                if (fortArray[i] != null && Plantform3D.Instance.goState[i] == 0 && !fortArray[i].name.Contains("Package"))
                {
                    from = fortArray[i];
                    for (int j = i + 1; j <= 9; j++)
                    {
                        if (fortArray[j] != null && Plantform3D.Instance.goState[j] == 0 && !fortArray[j].name.Contains("Package") && fortArray[j].name == from.name && from.Find("RealTank").GetComponent<ShootBall3D>().fortLv != FortManager3D.Instance.forts.Length)
                        {
                            to = fortArray[j];
                            break;
                        }
                    }
                    if (to != null)
                    {
                        MergeFort(from, to);
                        // Leaves the scan after one merge. The merged slots sit in state 2 until
                        // their animation ends.
                        break;
                    }
                }
            }
        }
    }

    // merged runs once the new fort stands on fort1's slot (the player's drag hands on its guide there).
    public void MergeFort(Transform fort1, Transform fort2, System.Action merged = null)
    {
        // forts[fortLv] is the fort that gets spawned. Two level-3 forts therefore spawn forts[3]
        // and record level 4.
        int nextFortLevel = fort1.Find("RealTank").GetComponent<ShootBall3D>().fortLv;
        int nextPlantIndex = fort1.GetComponent<TankMerge3D>().plantformIndex;
        int plantformIndex = fort2.GetComponent<TankMerge3D>().plantformIndex;
        // State 2 marks both slots as busy, so AutoMerge skips them while the animation plays.
        Plantform3D.Instance.goState[nextPlantIndex] = 2;
        Plantform3D.Instance.goState[plantformIndex] = 2;
        AudioManager.Instance.PlayAudio("mergeFortAudio");

        Vector3 nextPos = fort1.position;
        // Each fort is pushed 0.5 sideways and then tweened back to fort1's position. Both moves
        // take 0.35 s in total, and the bookkeeping hangs on fort2's second tween.
        fort1.DOMove(nextPos - new Vector3(0.5f, 0, 0), 0.15f).OnComplete(() =>
        {
            fort1.DOMove(nextPos, 0.2f);
        });
        fort2.DOMove(nextPos + new Vector3(0.5f, 0, 0), 0.15f).OnComplete(() =>
        {
            fort2.DOMove(nextPos, 0.2f).OnComplete(() =>
            {
                Plantform3D.Instance.goState[nextPlantIndex] = 0;
                Plantform3D.Instance.goState[plantformIndex] = 0;
                // fort2's slot is emptied, and fort1's slot receives the newly generated fort.
                Plantform3D.Instance.plantforms_go[plantformIndex] = null;
                MergeEffect(nextPos + new Vector3(0, 0.2f, 0));
                FortGenerate3D.Instance.GenerateFort(nextPlantIndex, FortManager3D.Instance.forts[nextFortLevel].gameObject);
                Plantform3D.Instance.SaveFort();
                // Runs only the first time a level is reached, with the stored max defaulting to
                // 1. It logs the level, raises maxFortLv and shows the merge popup.
                if ((nextFortLevel + 1) > PlayerPrefs.GetInt("maxFortLv", 1))
                {
                    FaceBookGetLog.Instance.LogUnlockFort(nextFortLevel + 1);
                    TTADManager.Instance.Update_Level(nextFortLevel + 1);
                    AdjustManager.Instance.AdJustEvent_FortLevel(nextFortLevel + 1);
                    PlayerPrefs.SetInt("maxFortLv", nextFortLevel + 1);
                    Instantiate(PopManager.Instance.MergePop, GameObject.Find("Canvas").transform);
                }
                // The callback runs before the two source forts are destroyed.
                if (merged != null) merged();
                Destroy(fort1.gameObject);
                Destroy(fort2.gameObject);
            });
        });
    }

    private void MergeEffect(Vector3 pos)
    {
        // The level-up effect is destroyed after 2 seconds.
        Destroy(Instantiate(PSManager.Instance.LevelUp, pos, Quaternion.Euler(-90, 0, 0)), 2);
    }
}
