/*
 * Runs a prize-wheel popup. Opening it sets Time.timeScale to 0, so its tweens use SetUpdate(true)
 * and its waits use real time. A spin comes from the free button or a rewarded ad shown through
 * TTADManager or AdMob. Each spin calls GetReward, which stores the prize action in TurnReward and
 * returns the wheel angle, and that action runs when the 3-second rotation ends. Spins share the
 * FreeTurnTable count in PlayerPrefs. Stars buy upgrades that raise the UpgradeTurn multiplier,
 * which scales every prize and picks the wheel background.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class TurnTable : MonoBehaviour {
    public GameObject turntableGO;
    public Transform turntable;
    public Transform fg;
    public Button adBtn;
    public Button starBtn;
	public Button backBtn;
    public Transform generatePos;
    public Text freeCountText;
    public Text starText;

    /// <summary>
    /// Prize highlight objects, indexed by prize in GetReward. They are hidden when a spin starts
    /// and when the popup closes.
    /// </summary>
    public GameObject []bounds;

    public GameObject upgradePop;
    public Text turntableLv;
    public GameObject []turntableBG;
    public GameObject upgradePs;
    public Transform upgradePsParent;
    public GameObject freeBtn;

    /// <summary>
    /// Set when the wheel is opened during the guide, so the next spin lands on a fixed prize.
    /// </summary>
    bool turnGuide;

    public Text curText;
    public Text nextText;

    /// <summary>
    /// Assigned in Awake, so Instance is the last TurnTable to wake.
    /// </summary>
    static TurnTable instance;
    public static TurnTable Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Star cost of the next upgrade. It steps 5, 10, 15, 20, and 20 counts as maxed.
    /// </summary>
    int starPrice = 5;

    void Awake()
    {
        instance = this;
    }

    public void OnBackBtn()
    {
        // The popup is hidden, its scale restored for the next open and time resumed only when the
        // shrink tween ends. The free button and star display below are hidden at once.
        turntable.DOScale(0.0f, 0.3f).SetUpdate(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            turntableGO.SetActive(false);
            turntable.localScale = Vector3.one;
            Time.timeScale = 1.0f;

            for (int i = 0; i < bounds.Length; i++)
            {
                bounds[i].SetActive(false);
            }
        });

        //免费转盘隐藏
        freeBtn.SetActive(false);
        ShopManager.Instance.commonStar.SetActive(false);
    }

    public void OnOpenBtn()
    {
        if(GuideManager.Instance.turntableGuiding)
        {
            // The guide is marked done, and turnGuide makes GetReward force its roll to 70, the
            // speed-up prize.
            PlayerPrefs.SetInt("TurntableGuide", 1);
            GuideManager.Instance.StopTurntableGuide();
            turnGuide = true;   
        }

        CheckButton();
        // Read on opening, as a new day may have reset it since the scene started.
        starPrice = PlayerPrefs.GetInt("TurntablePrice", 5);
        starText.text = starPrice.ToString();
        turntableGO.SetActive(true);
        // From() grows the wheel from scale 0 to its current scale. SetUpdate(true) keeps the
        // tween running after time is paused a few lines below.
        turntable.DOScale(0.0f, 0.3f).SetUpdate(true).From().SetEase(Ease.OutBack);
        // The wheel is reset to zero so the next spin rotates from rest to GetReward's angle.
        fg.localRotation = Quaternion.Euler(0, 0, 0);

        // A missing key counts as three spins left.
        int freeC = PlayerPrefs.GetInt("FreeTurnTable", 3);
        freeCountText.text = "(" + freeC + "/3)";

        if (freeC <= 0)
        {
            adBtn.interactable = false;
        }

        Time.timeScale = 0f;

        UpdateTurntableLv();
        InitTurnBG();

        ShopManager.Instance.commonStar.SetActive(true);
    }

    public delegate void TurnRewardDe();
    /// <summary>
    /// GetReward assigns this event with =, replacing any earlier handler, so only the latest
    /// roll's prize runs.
    /// </summary>
    public event TurnRewardDe TurnReward;

    bool adreward;
    public void OnAdBtn()
    {
		// TTADManager path: the spin is set up to run only when its reward callback fires.
		if (TTADManager.Instance.couldShow)
		{
			for (int i = 0; i < bounds.Length; i++)
			{
				bounds[i].SetActive(false);
			}

			TTADManager.Instance.Ad_Show_Event("TurnTable");
			TTADManager.Instance.Ad_Button_Click("TurnTable");
			TTADManager.Instance.AutoShowReward();
			TTADManager.Instance.CheckRewardEvent();
			TTADManager.Instance.RewardFinish += () =>
			{
				TTADManager.Instance.Ad_View("TurnTable");

				backBtn.interactable = false;
				adBtn.interactable = false;

				// GetReward runs before the tween is built, so TurnReward is already the rolled
				// prize when OnComplete invokes it.
				fg.DOLocalRotate(new Vector3(0, 0, GetReward()), 3f).SetUpdate(true).OnComplete(() =>
				{
					if (TurnReward != null)
						TurnReward();
					CheckButton();

					backBtn.interactable = true;
					adBtn.interactable = true;

					// The count is decremented from the stored value after each completed spin,
					// and the ad button is turned off at zero.
					int freeC = PlayerPrefs.GetInt("FreeTurnTable", 3) - 1;
					PlayerPrefs.SetInt("FreeTurnTable", freeC);
					freeCountText.text = "(" + freeC + "/3)";

					if (freeC <= 0)
					{
						adBtn.interactable = false;
					}
				});

				PlayerPrefs.SetInt("TurntableGuide", 1);
			};
        }
        else
        {
			// AdMob path: a reward video plays if one is loaded, and otherwise a star tip is
			// shown.
			AdjustManager.Instance.AdJustEvent_AdClick("TurnTable");

            if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                for (int i = 0; i < bounds.Length; i++)
                {
                    bounds[i].SetActive(false);
                }

                AdjustManager.Instance.AdJustEvent_AdShow("TurnTable");
                AdMobManager.Instance.rewardBasedVideo.Show();

                // OnAdRewarded sets this flag and OnAdClosed reads it, so closing the ad without a
                // reward gives no spin.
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

    void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }

    /// <summary>
    /// Spins only if the reward arrived. Both handlers are then removed so the next show does not
    /// fire them twice, and a new video is requested.
    /// </summary>
    void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        if (adreward)
        {
            backBtn.interactable = false;
            adBtn.interactable = false;

            fg.DOLocalRotate(new Vector3(0, 0, GetReward()), 3f).SetUpdate(true).OnComplete(() =>
            {
                if (TurnReward != null)
                    TurnReward();
                CheckButton();

                backBtn.interactable = true;
                adBtn.interactable = true;

                int freeC = PlayerPrefs.GetInt("FreeTurnTable", 3) - 1;
                PlayerPrefs.SetInt("FreeTurnTable", freeC);
                freeCountText.text = "(" + freeC + "/3)";

                if (freeC <= 0)
                {
                    adBtn.interactable = false;
                }
            });

            PlayerPrefs.SetInt("TurntableGuide", 1);
        }

        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    /// <summary>
    /// Spins without an ad but uses the same shared counter, then closes the popup through
    /// OnBackBtn once the prize is given.
    /// </summary>
    public void OnFreeBtn()
    {
		for (int i = 0; i < bounds.Length; i++)
		{
			bounds[i].SetActive(false);
		}

        backBtn.interactable = false;
		freeBtn.GetComponent<Button>().interactable = false;
		fg.DOLocalRotate(new Vector3(0, 0, GetReward()), 3f).SetUpdate(true).OnComplete(() =>
		{
			if (TurnReward != null)
				TurnReward();
			CheckButton();

			backBtn.interactable = true;

			int freeC = PlayerPrefs.GetInt("FreeTurnTable", 3) - 1;
			PlayerPrefs.SetInt("FreeTurnTable", freeC);
			freeCountText.text = "(" + freeC + "/3)";

			if (freeC <= 0)
			{
				adBtn.interactable = false;
			}

			OnBackBtn();
		});
    }

    public void OnStarBtn()
    {
        // The balance is read from the "star" key, then spent through Diamond.UseDiamond.
        if (PlayerPrefs.GetInt("star", 0) >= starPrice)
        {
			Diamond.Instance.UseDiamond(starPrice);

			TTADManager.Instance.Consume_Star("TurnTable", starPrice);
			AdjustManager.Instance.AdJustEvent_UseStar("TurnTable", starPrice);

            // This runs before the price rises, so it reflects the old price, and the price == 20
            // check below disables the button at max.
            CheckStarBtn();

            if (starPrice < 20)
            {
                starPrice += 5;
                PlayerPrefs.SetInt("TurntablePrice", starPrice);
                starText.text = starPrice.ToString();
            }
            if (starPrice == 20)
            {
				if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
				{
					starText.text = "最高级";
				}
				else
				{
					starText.text = "MAX";
				}
                starBtn.interactable = false;
            }

            // The level follows the new price. For example, price 10 gives (10-5)/5*0.5+1 = 1.5,
            // and price 20 gives 2.5.
            PlayerPrefs.SetFloat("UpgradeTurn", (starPrice - 5) / 5f * 0.5f + 1.0f);
            UpdateTurntableLv();

            OnUpgradeBackBtn();

            // The wait uses real time because time is paused while the popup is open.
            StartCoroutine(UpdateTurnBG());

            // The upgrade effect is destroyed after 3 seconds.
            Destroy(Instantiate(upgradePs, upgradePsParent), 3);

            PlayerPrefs.SetInt("TurntableGuide", 1);
        }
        else
        {
            TipPop.GenerateStarTip(1);
        }
    }

    public void OnUpgradeTurnBtn()
    {
        CheckStarBtn();

        upgradePop.SetActive(true);
        upgradePop.transform.DOScale(0.0f, 0.2f).SetUpdate(true).From().SetEase(Ease.OutBack);
    }

    public void OnUpgradeBackBtn()
    {
        upgradePop.SetActive(false);
    }

    void UpdateTurntableLv()
    {
        float backCount = PlayerPrefs.GetFloat("UpgradeTurn", 1f);
        turntableLv.text = backCount.ToString("#0.0");
        curText.text = backCount.ToString("#0.0");
        // The next value is shown as the current value plus one 0.5 step.
        nextText.text = (backCount + 0.5f).ToString("#0.0");
    }

    void InitTurnBG()
    {
        // When no level is saved, it is derived from starPrice. The exact float comparisons below
        // hold because every level is a multiple of 0.5, which floats store exactly.
        float level = PlayerPrefs.GetFloat("UpgradeTurn", (starPrice - 5) / 5f * 0.5f + 1.0f);
        if (level == 1f)
        {
            // Only the matching background is turned on here. The others keep whatever active
            // state they already have.
            turntableBG[0].SetActive(true);
        }
        if (level == 1.5f)
        {
            turntableBG[1].SetActive(true);
        }
        if (level == 2f)
        {
            turntableBG[2].SetActive(true);
        }
        if (level == 2.5f)
        {
            turntableBG[3].SetActive(true);
            starBtn.interactable = false;
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                starText.text = "最高级";
            }
            else
            {
                starText.text = "MAX";
            }
        }
    }

    IEnumerator UpdateTurnBG()
    {
        // After the short wait, the new level's background scales in and the previous one is
        // hidden when that tween ends.
        yield return new WaitForSecondsRealtime(0.1f);

        float level = PlayerPrefs.GetFloat("UpgradeTurn", (starPrice - 5) / 5f * 0.5f + 1.0f);
        if (level == 1.5f)
        {
            turntableBG[1].SetActive(true);

            turntableBG[1].transform.DOScale(0f, 0.6f).SetUpdate(true).From().SetEase(Ease.OutBack).OnComplete(() =>
            {
                turntableBG[0].SetActive(false);
            });
        }
        else if (level == 2f)
        {
            turntableBG[2].SetActive(true);

            turntableBG[2].transform.DOScale(0f, 0.6f).SetUpdate(true).From().SetEase(Ease.OutBack).OnComplete(() =>
            {
                turntableBG[1].SetActive(false);
            });
        }
        else if (level == 2.5f)
        {
            turntableBG[3].SetActive(true);

            turntableBG[3].transform.DOScale(0f, 0.6f).SetUpdate(true).From().SetEase(Ease.OutBack).OnComplete(() =>
            {
                turntableBG[2].SetActive(false);
            });
        }
    }

    void CheckButton()
    {
        // Ad spins stay available while the free count is above zero.
        if (PlayerPrefs.GetInt("FreeTurnTable", 3) > 0)
        {

            adBtn.interactable = true;
        }
        else
        {
            adBtn.interactable = false;
        }
    }

    void CheckStarBtn()
    {
        starBtn.interactable = starPrice < 20;
    }

    //拿出奖励
    int GetReward()
    {      
        int random = Random.Range(0, 100);
        if (turnGuide)
        {
            random = 70;
            turnGuide = false;
        }

        // Every prize below is multiplied by this upgrade level, from 1.0 to 2.5.
        float add = PlayerPrefs.GetFloat("UpgradeTurn", (starPrice - 5) / 5f * 0.5f + 1.0f);

        if (random >= 0 && random < 1)
        {
            random = Random.Range(-213, -145) - 1440;
            TurnReward = () =>
            {
                // Money is the max level times 60*1440 times the health entry for the highest fort
                // level, scaled by add/3. This is six times the 60*240 prize below.
                float money = Plantform3D.Instance.GetMaxLevel() * 60f * 1440f * BrickGenerate.Instance.offlineOneHealth[PlayerPrefs.GetInt("maxFortLv", 1)-1]*add/3f;
                FlyDiamond.Instance.DestroyBrick(money, false, true);
                bounds[3].SetActive(true);
            };
            return random;
        }
        else if (random >= 1 && random < 3)
        {
            random = Random.Range(-331, -385) - 1440;
            TurnReward = () =>
            {
                FlyDiamond.Instance.IAP_Star(generatePos);
                // For example, level 1.5 gives (int)30 = 30 stars.
                int star = (int)(20 * add);
                Diamond.Instance.GetDiamond(star);
				TTADManager.Instance.Get_Coins(star, "TurnTable");
                AdjustManager.Instance.AdJustEvent_GetStar(star, "TurnTable");
                bounds[0].SetActive(true);
            };
            return random;
        }
        else if (random >= 3 && random < 5)
        {
            random = Random.Range(-273, -331) - 1440;
            TurnReward = () =>
            {
                float money = Plantform3D.Instance.GetMaxLevel() * 60f * 240f *BrickGenerate.Instance.offlineOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1] * add / 3f;
                FlyDiamond.Instance.DestroyBrick(money, false, true);
                bounds[5].SetActive(true);
            };
            return random;
        }
        else if (random >= 5 && random < 40)
        {
            random = Random.Range(-25, -85) - 1440;
            TurnReward = () =>
            {
                // For example, level 2.5 gives 4*2.5 = 10 boxes.
                int boxC = (int)(4 * add);             
                
				PackageManager.Instance.GenerateByEvent(boxC);

                bounds[1].SetActive(true);
            };
            return random;
        }
        else if (random >= 40 && random < 70)
        {
            random = Random.Range(-85, -145) - 1440;
            TurnReward = () =>
            {
                // For example, level 1.5 gives a buff value of 180.
                int addBuff = (int)(120 * add);
                FlyDiamond.Instance.StartAddtionBuff(addBuff);
                PSManager.Instance.FiveAnima.SetActive(true);
                bounds[2].SetActive(true);
            };
            return random;
        }
        else if (random >= 70 && random < 100)
        {
            random = Random.Range(-213, -273) - 1440;
            TurnReward = () =>
            {
                // The speed-up adds 300*add seconds to any running countdown, capped at 3600
                // seconds.
                int count = (int)(300 * add);
                var time = Timer.Instance.moneyTimeInt;

                PSManager.Instance.SpeedUpAnima.SetActive(true);

                if (time != 0)
                {
                    ShootShop3D.Instance.StartSpeedUp();
                    //可叠加时间上限为60分钟，如果超过60分钟，那就设置为60分钟
                    if (time > 60*60-count)
                    {
                        Timer.Instance.StartCountDown(60 * 60);
                    }
                    else
                    {
                        Timer.Instance.StartCountDown(time + count);
                    }
                }
                else
                {
                    // With no countdown running, the speed-up starts fresh for count seconds.
                    ShootShop3D.Instance.StartSpeedUp();
                    Timer.Instance.StartCountDown(count);
                }

                bounds[4].SetActive(true);
            };
            return random;
        }
        else
        {
            return 0;
        }
    }
}
