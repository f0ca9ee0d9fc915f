/*
 * Runs a piggy bank that fills with gold up to a cap set per league. The saved amount is kept as a
 * whole-number string in PlayerPrefs under "PiggyGold" and shown on a slider and label. Each
 * league's cap is twice its League target, copied in Start. Opening the bank pauses the game and
 * scales in a popup. Emptying it, by free button, TTADManager reward or AdMob reward, passes a
 * quarter of the saved gold to FlyDiamond and resets the bank to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GoogleMobileAds.Api;

public class PiggyGold : MonoBehaviour
{
    public Text gold;
    public Slider goldSlider;
    /// <summary>
    /// Per-league caps, indexed by the saved "league" value.
    /// </summary>
    private float[] leagueMax;

    public GameObject piggyPop;
    public Transform scalePop;
    public Button claimBtn;
    public Text claimStar;
    /// <summary>
    /// Only displayed on the claim button.
    /// </summary>
    private int starPrice = 3;

    private GameObject audioGO;

    public GameObject freeBtn;

    private static PiggyGold instance;
    public static PiggyGold Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        InitLeagueMax();
        UpdateUI();
    }

    public void GetGold(float number)
    {
        float t = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        t += number;

        // The cap check reads the slider before this deposit. At cap 1000 with 1000 saved, adding
        // 50 stores 1000. With 990 saved, the deposit is stored in full as 1040 while the slider
        // clamps its display to 1000.
        if(goldSlider.value == goldSlider.maxValue)
        {
            t = goldSlider.maxValue;
        }

        goldSlider.value = t;
        gold.text = Conversion.StringUnit(t);

        // The "0" format drops any fraction before saving.
        PlayerPrefs.SetString("PiggyGold", t.ToString("0"));

        UpdateUI();
    }

    public void UseGold()
    {
        float t = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));

        // A quarter of the saved gold is passed on; 1000 saved passes 250.
        FlyDiamond.Instance.DestroyBrick(t / 4, true, true);

        gold.text = "0";
        goldSlider.value = 0;
        PlayerPrefs.SetString("PiggyGold", "0");

        UpdateUI();
    }

    public void UpdateUI()
    {
        float t = float.Parse(PlayerPrefs.GetString("PiggyGold", "0"));
        int league = PlayerPrefs.GetInt("league", 0);

        // Needs leagueMax to exist already, which is why Start calls InitLeagueMax first.
        goldSlider.maxValue = leagueMax[league];
        goldSlider.value = t;

        // At the cap the label shows the cap instead of the saved value.
        if (goldSlider.value == goldSlider.maxValue)
        {
            gold.text = Conversion.StringUnit(goldSlider.maxValue);
            return;
        }
        gold.text = Conversion.StringUnit(t);
    }

    public void CheckBankGuide()
    {
        // No guide before the best fort level reaches 5, nor while the speed-up popup, another
        // guide or the offline reward is showing.
        if (PlayerPrefs.GetInt("maxFortLv", 1) < 5)
        {
            return;
        }

        if (ShootShop3D.Instance.speedUpPop.activeSelf)
        {
            return;
        }

        if (GuideManager.Instance.speedupGuiding || GuideManager.Instance.aimGuiding || GuideManager.Instance.bankGuiding || OfflineReward.Instance.offlineGO.activeSelf)
        {
            return;
        }

        // Runs once, because OnPiggyBtn and OnClaimBtn set BankGuide to 1.
        if (PlayerPrefs.GetInt("BankGuide", 0) == 0)
        {
            Time.timeScale = 0f;

            ShootShop3D.Instance.OnShopBackBtn();
            Menu3D.Instance.CloseMenu();

            GuideManager.Instance.bankGuiding = true;
            GuideManager.Instance.MenuGuide();
        }
    }

    private void InitLeagueMax()
    {
        // The copy is cloned so doubling it leaves League's own array unchanged.
        float[] levels = (float[])League.Instance.leagueTarget.Clone();

        leagueMax = levels;
        for(int i = 0; i < leagueMax.Length; i++)
        {
            leagueMax[i] = leagueMax[i] * 2;
        }
    }

    public void OnPiggyBtn()
    {
        // Opening the bank during its guide ends the guide, marks it done and shows the free
        // button.
        if (GuideManager.Instance.bankGuiding)
        {
            PlayerPrefs.SetInt("BankGuide", 1);
            GuideManager.Instance.StopBankGuide();
            freeBtn.SetActive(true);
        }

        CheckClaimBtn();
        piggyPop.SetActive(true);
        Time.timeScale = 0f;
        // SetUpdate(true) lets the tween run while timeScale is 0.
        scalePop.DOScale(1.2f, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        audioGO = AudioManager.Instance.PlayAudio("openPiggyAudio");
    }

    public void OnBackBtn()
    {
        scalePop.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(()=>
        {
            piggyPop.SetActive(false);
            // Time resumes only when the closing tween completes.
            Time.timeScale = 1f;
            if(audioGO != null)
            {
                MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(audioGO);
            }
        });

        freeBtn.SetActive(false);
    }

    public void OnClaimBtn()
    {
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("PiggyBank");
            TTADManager.Instance.Ad_Button_Click("PiggyBank");

            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            // After the reward, empties the bank, closes the popup and plays the claim sound in
            // place of the opening sound.
            TTADManager.Instance.RewardFinish += delegate() {
                TTADManager.Instance.Ad_View("PiggyBank");

                UseGold();
                OnBackBtn();
                AudioManager.Instance.PlayAudio("getPiggyAudio");

                if (audioGO != null)
                {
                    MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(audioGO);
                    // Returned once: OnBackBtn's completion finds nothing left to return.
                    audioGO = null;
                }
            };
            // Re-evaluates the claim button whenever TTADManager raises CheckButton.
            TTADManager.Instance.CheckButton += delegate() {
                CheckClaimBtn();
            };

            PlayerPrefs.SetInt("BankGuide", 1);
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("PiggyBank");

            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdMobManager.Instance.rewardBasedVideo.Show();
                AdjustManager.Instance.AdJustEvent_AdShow("PiggyBank");

                // Cleared before showing, so only a reward from this viewing empties the bank.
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

    private bool adreward;

    private void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        adreward = true;
    }

    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        // The bank is emptied only if OnAdRewarded ran before the close.
        if (adreward)
        {
            UseGold();
            OnBackBtn();
        }

        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    public void OnFreeBtn()
    {
        UseGold();
        OnBackBtn();
        AudioManager.Instance.PlayAudio("getPiggyAudio");
        if (audioGO != null)
        {
            MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(audioGO);
            audioGO = null;
        }
    }

    private void CheckClaimBtn()
    {
        claimStar.text = starPrice.ToString();
        // Claiming is possible only when something is saved.
        claimBtn.interactable = goldSlider.value > 0;
    }
}
