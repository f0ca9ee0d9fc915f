/*
 * Drops fort packages onto empty platforms and runs the popup for the big package. While enabled,
 * AutoGenerate fires every 20 s. After five counted normal drops the next one is a big package,
 * and no other big package appears until that one is clicked, which resets the count. Clicking it
 * pauses time and opens bigPop; a finished reward video then queues four extra drops, which
 * PackageEvent spaces 0.3 s apart. accuing marks these bursts so their drops do not count toward
 * the next big package.
 */
using DG.Tweening;
using MarchingBytes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PackageManager : MonoBehaviour
{
    public GameObject fortPackage;
    public GameObject fortPackage_big;
    public GameObject bigPop;
    public GameObject popMask;
    public Button adBtn;

    [HideInInspector]
    public int saveNumber;
    private int accuNumber;
    private bool hasAccu;
    private bool accuing;

    private static PackageManager instance;
    public static PackageManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // The first drop comes 20 s after enabling, then one every 20 s. OnDisable cancels every
        // Invoke on this component.
        this.InvokeRepeating(nameof(AutoGenerate), 20, 20);
    }

    void OnDisable()
    {
        this.CancelInvoke();
    }

    /// <summary>
    /// Returns whether a package was placed, so the burst loops count only real drops. Nothing
    /// happens without an empty platform or while the "DragGuide" pref is zero.
    /// </summary>
    bool AutoGenerate()
    {
        var list = Plantform3D.Instance.GetEmptySpace();
        if (list.Count > 0 && PlayerPrefs.GetInt("DragGuide", 0) != 0)
        {
            var transform = list[Random.Range(0, list.Count)];
            var pos = transform.position + new Vector3(0, 50, 0);
            if (accuNumber < 5 || hasAccu)
            {
                var go = Instantiate(fortPackage, pos, Quaternion.identity, this.transform);
                // The slot index is the text after "form" in the platform name: "Plantform7"
                // splits into "Plant" and "7" and gives 7. The name must contain "form" followed
                // by digits.
                var index = int.Parse(transform.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);
                var lv = ShopManager.Instance.boxLv[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
                go.GetComponent<FortPackage>().index = index;
                go.GetComponent<FortPackage>().fortIndex = lv;
                Plantform3D.Instance.plantforms_go[index] = go.transform;
                // Normal packages save their box level under "plantform" plus the index; the big
                // package below is not saved.
                PlayerPrefs.SetInt("plantform" + index, lv);

                go.transform.DOMove(transform.position, 0.5f).OnComplete(delegate ()
                {
                    go.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10, 1).OnComplete(delegate ()
                    {
                        // After landing from 50 units up and a punch scale, the package wobbles in
                        // endless incremental loops until it is destroyed.
                        go.transform.DOPunchRotation(new Vector3(0, 0, 5), 1, Random.Range(5, 10), 1).SetLoops(-1, LoopType.Incremental);
                    });
                });
                // Drops during a burst leave accuNumber unchanged, so only timed drops count
                // toward the big package.
                if (!accuing)
                {
                    accuNumber++;
                }
            }
            else
            {
                var go = Instantiate(fortPackage_big, pos, Quaternion.identity, this.transform);
                var index = int.Parse(transform.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);
                Plantform3D.Instance.plantforms_go[index] = go.transform;

                go.transform.DOMove(transform.position, 0.5f).OnComplete(delegate ()
                {
                    go.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10, 1).OnComplete(delegate ()
                    {
                        go.transform.DOPunchRotation(new Vector3(0, 0, 5), 1, Random.Range(5, 10), 1).SetLoops(-1, LoopType.Incremental);
                    });
                });
                // The big package resets the count and sets hasAccu, so every drop is normal until
                // OnBigClick clears both.
                accuNumber = 0;
                hasAccu = true;
                go.GetComponent<BigPackage>().go = go;
                go.GetComponent<BigPackage>().index = index;
            }
            return true;
        }
        return false;
    }

    IEnumerator PackageEvent()
    {
        saveNumber += 4;
        accuing = true;
        // saveNumber falls only on a successful drop, so with no empty platform the loop retries
        // every 0.3 s. For example, four queued drops with two free slots place two and then wait
        // for space.
        while (saveNumber > 0)
        {
            if (AutoGenerate())
            {
                saveNumber--;
            }
            yield return new WaitForSeconds(0.3f);
        }
        accuing = false;
        yield return null;
    }

    IEnumerator PackageEvent(int number)
    {
        saveNumber += number;
        accuing = true;
        while (saveNumber > 0)
        {
            if (AutoGenerate())
            {
                saveNumber--;
            }
            yield return new WaitForSeconds(0.3f);
        }
        accuing = false;
        yield return null;
    }

    public void GenerateByEvent()
    {
        StartCoroutine(PackageEvent());
    }

    public void GenerateByBig()
    {
        // When a burst is already running, the four drops are added to its counter rather than
        // starting a second loop over the same saveNumber.
        if (saveNumber == 0)
        {
            StartCoroutine(PackageEvent());
        }
        else
        {
            saveNumber += 4;
        }
    }

    public void GenerateByEvent(int number)
    {
        StartCoroutine(PackageEvent(number));
    }

    public void OnBigClick(GameObject go, int index)
    {
        // A timeScale of 0 pauses the game, so each popup tween uses SetUpdate(true) to run on
        // unscaled time. From() fades the mask in from transparent to its current alpha and grows
        // the popup from zero.
        Time.timeScale = 0;
        popMask.SetActive(true);
        popMask.GetComponent<Image>().DOFade(0, 0.2f).From().SetUpdate(true);
        bigPop.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetUpdate(true);

        go.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate ()
         {
             Destroy(go);
             Plantform3D.Instance.plantforms_go[index] = null;
             accuNumber = 0;
             hasAccu = false;
         });
        // The ad button is enabled when either ad source can show a reward.
        CheckBtn();
    }

    //大礼包购买界面确认按钮
    public void OnSureBtn()
    {
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("occupied_package");
            TTADManager.Instance.Ad_Button_Click("occupied_package");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            // The game stays paused until RewardFinish fires; the handler then queues the drops,
            // closes the popup and restores the time scale.
            TTADManager.Instance.RewardFinish += () =>
            {
                TTADManager.Instance.Ad_View("occupied_package");
                GenerateByBig();
                bigPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate ()
                {
                    bigPop.transform.localScale = Vector3.one;
                    popMask.SetActive(false);
                });
                popMask.GetComponent<Image>().DOFade(0, 0.2f).SetUpdate(true).OnComplete(delegate ()
                {
                    var color = popMask.GetComponent<Image>().color;
                    popMask.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 190f / 255f);
                });
                Time.timeScale = 1;
            };
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("occupied_package");
            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdMobManager.Instance.rewardBasedVideo.Show();
                AdjustManager.Instance.AdJustEvent_AdShow("occupied_package");
                // The flag is cleared before subscribing, so only an OnAdRewarded during this
                // showing lets OnAdClosed grant the drops.
                adreward = false;
                AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
            }
            else
            {
                TipPop.GenerateStarTip(2);
            }
        }
    }

    bool adreward;
    private void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }

    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        // Closing without the reward leaves the popup open and time paused. Both handlers are then
        // removed and a new video is requested for the next attempt.
        if (adreward)
        {
            GenerateByBig();
            bigPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate ()
            {
                bigPop.transform.localScale = Vector3.one;
                popMask.SetActive(false);
            });
            popMask.GetComponent<Image>().DOFade(0, 0.2f).SetUpdate(true).OnComplete(delegate ()
            {
                var color = popMask.GetComponent<Image>().color;
                popMask.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 190f / 255f);
            });
            Time.timeScale = 1;
        }
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    public void OnCloseBtn()
    {
        bigPop.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(delegate ()
        {
            bigPop.transform.localScale = Vector3.one;
            popMask.SetActive(false);
        });
        popMask.GetComponent<Image>().DOFade(0, 0.2f).SetUpdate(true).OnComplete(delegate ()
        {
            var color = popMask.GetComponent<Image>().color;
            // Alpha is restored to 190/255, about 0.75, after the fade-out, so the next From()
            // fade-in ends at that value.
            popMask.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 190f / 255f);
        });
        Time.timeScale = 1;
    }

    void CheckBtn()
    {
        if (TTADManager.Instance.couldShow || AdMobManager.Instance.rewardBasedVideo.IsLoaded())
        {
            adBtn.interactable = true;
        }
        else
        {
            adBtn.interactable = false;
        }
    }
}
