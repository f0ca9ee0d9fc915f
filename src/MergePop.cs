/*
 * Celebrates a new max fort level. On enable it fills the panel from the ShopManager tables for
 * the level stored in "maxFortLv", pauses time and plays a staged reveal. The panel closes through
 * the back button or a rewarded ad; either one restores the time scale, refreshes the shop and
 * destroys the object. OnDisable returns the audio object to the pool and may start the next
 * tutorial, which pauses time again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MarchingBytes;
using DG.Tweening;

public class MergePop : MonoBehaviour
{
    public GameObject FortImage;
    public Image LeftImage;
    public Image RightImage;
    public GameObject LevelUpPs;
    public GameObject LevelPassPs;

    public Transform atkBG;
    public Transform mergeName;
    public Transform rate;
    public Transform atk;
    public Transform close;

    public GameObject backBtn;

    public Text starNumber;
    public Button adBtn;

    public Transform generateStarPos;

    float time = 1.3f;

    GameObject audioGO;

    /// <summary>
    /// Set by the AdMob reward callback and read after the ad closes, this flag decides whether
    /// stars are granted.
    /// </summary>
    bool adreward;

    private void OnEnable()
    {
        Init();
        // MergeFinish sets Time.timeScale to 0, so the reveal's tweens and waits must use unscaled
        // time (SetUpdate(true), WaitForSecondsRealtime). Without that they would never advance.
        StartCoroutine(MergeFinish());
        Show();

        audioGO = AudioManager.Instance.PlayAudio("mergeFortMaxAudio");
        FortGenerate3D.Instance.ResetDragFort();

    }

    private void OnDisable()
    {
        if (audioGO != null)
        {
            EasyObjectPool.instance.ReturnObjectToPool(audioGO);
        }
        int fornLv = PlayerPrefs.GetInt("maxFortLv", 1);

        // The review prompt appears only once, on the first close with the level at 4 or higher.
        if (fornLv >= 4 && PlayerPrefs.GetInt("GameReview", 0) == 0)
        {
            PlayerPrefs.SetInt("GameReview", 1);
            GameReview.GoodGameGuide();
        }
        // The guides form an else-if chain, so at most one starts per close, with the lowest
        // threshold checked first. At level 12 with no guides done, only the battle guide runs.
        if (fornLv >= 6 && PlayerPrefs.GetInt("BattleGuide", 0) == 0)
        {
            Gauntlet.Instance.ShowBtn();
            ShootShop3D.Instance.OnShopBackBtn();
            Menu3D.Instance.CloseMenu();
            GuideManager.Instance.BattleGuide();
            Time.timeScale = 0;
        }
        else if(fornLv >= 10 && PlayerPrefs.GetInt("ChallengeGuide", 0) == 0)
        {
            PSManager.Instance.challengeBtn.SetActive(true);
            ShootShop3D.Instance.OnShopBackBtn();
            Menu3D.Instance.CloseMenu();
            GuideManager.Instance.ChallengeGuide();
            Time.timeScale = 0;
        }
        else if(fornLv >= 12 && PlayerPrefs.GetInt("TurntableGuide", 0) == 0)
        {
            GuideManager.Instance.turntableGuiding = true;
            ShootShop3D.Instance.OnShopBackBtn();
            Menu3D.Instance.CloseMenu();
            GuideManager.Instance.MenuGuide();
            Time.timeScale = 0;
            TurnTable.Instance.freeBtn.SetActive(true);
        }
    }

    IEnumerator MergeFinish()
    {
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(time);
        FortImage.transform.DOScale(1, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);
        LevelPassPs.SetActive(true);
        yield return new WaitForSecondsRealtime(0.2f);
        LevelUpPs.SetActive(true);
    }

    void Init()
    {
        int fornLv = PlayerPrefs.GetInt("maxFortLv", 1);
        // The level is 1-based. The two source images use index level-2 and the result uses
        // level-1, so at level 3 two index-1 forts merge into index 2. The level must be at least
        // 2 or the index goes negative.
        LeftImage.sprite = ShopManager.Instance.fortSprite[fornLv-2];
        RightImage.sprite = LeftImage.sprite;
        FortImage.GetComponent<Image>().sprite = ShopManager.Instance.fortSprite[fornLv-1];
        mergeName.GetComponent<Text>().text = ShopManager.Instance.fortName[fornLv-1];
        float[] allRate = ShopManager.Instance.fortRate;
        float[] allAtk = ShopManager.Instance.fortAtk;
        // Slider maxima come from the last table entries, so each bar shows the fort's value
        // relative to the top level's.
        rate.GetComponent<Slider>().maxValue = allRate[allRate.Length-1];
        rate.GetComponent<Slider>().value = allRate[fornLv - 1];
        atk.GetComponent<Slider>().maxValue = allAtk[allAtk.Length - 1];
        atk.GetComponent<Slider>().value = allAtk[fornLv - 1];
        starNumber.text = "x" + fornLv;
        CheckButton();
    }

    void Show()
    {
        // Delays start after the 1.3 s pause and step by 0.2 s. The name, rate, attack, close icon
        // and attack background pop in at 1.6, 1.8, 2.0, 2.2 and 2.4 s.
        mergeName.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(time+0.3f);
        rate.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(time+0.5f);
        atk.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(time + 0.7f);
        // The back button is enabled and wired only after the close icon finishes scaling, so the
        // panel can't be dismissed mid-reveal.
        close.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(time + 0.9f).OnComplete(() => {
            backBtn.SetActive(true);
            backBtn.GetComponent<Button>().onClick.AddListener(() =>
            {
                Time.timeScale = 1;
                ShootShop3D.Instance.UpdateBuyBtn();
                ShootShop3D.Instance.UpdateFort();
                Destroy(gameObject);
            });
        });
        atkBG.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(time+ 1.1f);
    }

    public void OnAdBtn()
    {
        // TTADManager's rewarded ad is used when it can show, and its RewardFinish event grants
        // stars equal to the level. Otherwise a loaded AdMob video is shown, and if none is loaded
        // a tip appears.
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("UnlockFort_Star");
            TTADManager.Instance.Ad_Button_Click("UnlockFort_Star");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            TTADManager.Instance.RewardFinish += () => {
                TTADManager.Instance.Ad_View("UnlockFort_Star");
                int fornLv = PlayerPrefs.GetInt("maxFortLv", 1);
                FlyDiamond.Instance.IAP_Star(generateStarPos);
                Diamond.Instance.GetDiamond(fornLv);
                TTADManager.Instance.Get_Coins(fornLv, "UnlockFort");
                AdjustManager.Instance.AdJustEvent_GetStar(fornLv, "UnlockFort");
                Time.timeScale = 1;
                ShootShop3D.Instance.UpdateBuyBtn();
                ShootShop3D.Instance.UpdateFort();
                Destroy(gameObject);
            };
        }
        else
        {
            ///adjust
            AdjustManager.Instance.AdJustEvent_AdClick("UnlockFort_Star");
            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdMobManager.Instance.rewardBasedVideo.Show();
                AdjustManager.Instance.AdJustEvent_AdShow("UnlockFort_Star");
                adreward = false;
                // Both handlers are removed in DelayAdClose once the ad closes.
                AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
            }
            else
            {
                TipPop.GenerateStarTip(2);
            }
        }
    }

    private void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }

    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        StartCoroutine(DelayAdClose());
    }

    IEnumerator DelayAdClose()
    {
        // The check runs one frame after the close event, so a reward callback raised during that
        // frame still counts.
        yield return null;
        if(adreward)
        {
            int fornLv = PlayerPrefs.GetInt("maxFortLv", 1);
            FlyDiamond.Instance.IAP_Star(generateStarPos);
            Diamond.Instance.GetDiamond(fornLv);
            Time.timeScale = 1;
            ShootShop3D.Instance.UpdateBuyBtn();
            ShootShop3D.Instance.UpdateFort();
            Destroy(gameObject);
        }

        // Unsubscribing after either outcome detaches this panel from the shared video object, and
        // a new video is requested for the next show.
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    void CheckButton()
    {
        // Checked once at enable, so the button stays as it was even if an ad loads later.
        adBtn.interactable = TTADManager.Instance.couldShow || AdMobManager.Instance.rewardBasedVideo.IsLoaded();
    }
}
