/*
 * Tracks progress toward the next league on a UI slider. The value is saved in PlayerPrefs under
 * "leagueProgress", and the promotion prompt opens once it reaches the target read from
 * League.Instance.leagueTarget. Promotion through OnSureBtn is checked against a per-league power
 * table using the summed fort power from GetCurPower. Demotion through OnDowngradeBtn first plays
 * a rewarded video and applies LeagueDown from the reward path. A league change resets the slider
 * and calls AllScreenKill, which clears bricks and balls behind a one-second cooldown flag; its
 * destroyTrigger overload also counts clears to start tutorial guides and the downgrade hint.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Progress : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and exposed through Instance; it is null before Awake and after
    /// OnApplicationQuit.
    /// </summary>
    private static Progress instance;
    public static Progress Instance
    {
        get
        {
            return instance;
        }
    }
    public Text curLevel;
    public Text nextLevel;
    /// <summary>
    /// Its maxValue holds the current league target and its value the saved progress; GetFull and
    /// UpdateValue compare the two.
    /// </summary>
    public Slider slider;

    public Transform ballParent;
    /// <summary>
    /// World position of the downgrade button, stored by DowngradeTip when it places the hint
    /// there.
    /// </summary>
    [HideInInspector]
    public Vector3 guidePos;

    public GameObject guide;

    public GameObject nextLeague;

    public GameObject suggestPop;

    public Button downButton;
    public Button upButton;

    public GameObject upgradePop;

    public GameObject downgradePop;

    public GameObject downgradeTip;

    public GameObject downgradeGuide;

    /// <summary>
    /// Power threshold per league index, filled by InitLeaguePower during Start; GetNextPower reads
    /// the entry one past the current league.
    /// </summary>
    private float[] league_power;

    /// <summary>
    /// Cooldown flag for AllScreenKill: cleared when a clear starts and set again by ResetAllCD one
    /// second later, so calls inside that second do nothing.
    /// </summary>
    private bool allScreenCD = true;

    /// <summary>
    /// Set by the AdMob reward handler and read one frame after the ad closes, to decide whether
    /// the demotion is granted.
    /// </summary>
    private bool adreward;
    /// <summary>
    /// Clears counted by AllScreenKill(bool) since the last league change, which resets it to 0; at
    /// 3 it can start the speed-up guide and at 5 the downgrade hint.
    /// </summary>
    private int destroyNumber = 0;

    void Awake()
    {
        instance = this;
    }
    void OnApplicationQuit()
    {
        if (instance == null)
        {
            return;
        }
        Destroy(instance.gameObject);
        instance = null;
    }
    void Start()
    {
        // The saved league index selects this league's target; bricks are generated before the
        // slider is set up.
        float leagueTarget = League.Instance.leagueTarget[PlayerPrefs.GetInt("league", 0)];
        BrickGenerate.Instance.GenerateInitBrick();
        InitSlider(leagueTarget);
        InitLeaguePower();

        // At most one tutorial starts per launch, in this order: the buy guide until its key
        // equals 2, then the merge guide, then the drag guide while their keys are 0.
        if (PlayerPrefs.GetInt("BuyGuide", 0) != 2)
        {
            GuideManager.Instance.BuyGuide();
        }
        else if (PlayerPrefs.GetInt("MergeGuide", 0) == 0)
        {
            GuideManager.Instance.MergeGuide();
        }
        else if (PlayerPrefs.GetInt("DragGuide", 0) == 0)
        {
            GuideManager.Instance.DragGuide();
        }
    }
    void InitSlider(float leagueTarget)
    {
        slider.maxValue = leagueTarget;
        // Unity's Slider clamps value to maxValue, so saved progress above the target reads back
        // as the target and opens the next-league prompt at once.
        slider.value = PlayerPrefs.GetFloat("leagueProgress", 0);

        if (slider.value >= slider.maxValue)
        {
            ShowNextLeague();
        }
    }
    public void ShowNextLeague()
    {
        nextLeague.SetActive(true);
        Menu3D.Instance.tip.SetActive(true);
    }
    public void OnNextLeagueBtn()
    {
        // If the rank-up tutorial is running, it is marked done in PlayerPrefs and stopped.
        suggestPop.SetActive(true);
        if (GuideManager.Instance.rankupGuiding)
        {
            PlayerPrefs.SetInt("RankGuide", 1);
            GuideManager.Instance.StopRankGuide();
        }
    }
    public void DowngradeTip()
    {
        // 打开升降级弹窗，提示放在降级按钮上
        suggestPop.SetActive(true);
        guidePos = downButton.transform.position;
        downgradeTip.transform.position = guidePos;
        downgradeTip.SetActive(true);
    }
    public void HideDowngradeTip()
    {
        downgradeTip.SetActive(false);
    }
    public void OnSureBtn()
    {
        // Two-step confirmation: with power below the next threshold, the first press only opens
        // upgradePop, and a second press while it is active promotes anyway. Example: power 30
        // against threshold 42 shows the popup first.
        if (GetCurPower() < GetNextPower() && !upgradePop.activeSelf)
        {
            upgradePop.SetActive(true);
            return;
        }

        nextLeague.SetActive(false);
        Menu3D.Instance.tip.SetActive(false);
        suggestPop.SetActive(false);
        // LeagueUp changes the saved league, so the index is read again afterwards to fetch the
        // new target.
        League.Instance.LeagueUp();
        int curLeagueOrder = PlayerPrefs.GetInt("league", 0);
        slider.value = 0;
        float leagueTarget = League.Instance.leagueTarget[curLeagueOrder];
        slider.maxValue = leagueTarget;

        // Uses the overload without destroyTrigger, so this clear is not counted in destroyNumber.
        AllScreenKill();
        League.Instance.AnimaFinish += () => { };
        destroyNumber = 0;
    }
    public void OnDowngradeBtn()
    {
        // Mirror of OnSureBtn: when power already meets the next threshold, the first press shows
        // downgradePop as a warning and a second press proceeds.
        if (GetCurPower() >= GetNextPower() && !downgradePop.activeSelf)
        {
            downgradePop.SetActive(true);
            return;
        }

        // Demotion costs a rewarded video. When TTADManager can show one, the demotion runs in its
        // RewardFinish callback, using the same steps as OnDowngradeBtn_Guide without the guide
        // flags.
        if (TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Button_Click("downgrade_level_rank");
            TTADManager.Instance.Ad_Show_Event("downgrade_level_rank");

            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();
            TTADManager.Instance.RewardFinish += () =>
            {
                TTADManager.Instance.Ad_View("downgrade_level_rank");
                nextLeague.SetActive(false);
                Menu3D.Instance.tip.SetActive(false);
                suggestPop.SetActive(false);
                League.Instance.LeagueDown();
                int curLeagueOrder = PlayerPrefs.GetInt("league", 0);
                slider.value = 0;
                float leagueTarget = League.Instance.leagueTarget[curLeagueOrder];
                slider.maxValue = leagueTarget;

                AllScreenKill();
                League.Instance.AnimaFinish += () => { };
                destroyNumber = 0;
            };

            return;
        }

        // Otherwise the AdMob rewarded video is used. Handlers are attached only when an ad is
        // loaded, and adreward is reset first so an earlier reward cannot carry over.
        AdjustManager.Instance.AdJustEvent_AdClick("downgrade_level_rank");
        if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
        {
            AdMobManager.Instance.rewardBasedVideo.Show();
            AdjustManager.Instance.AdJustEvent_AdShow("downgrade_level_rank");

            adreward = false;
            AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
            AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
        }
        else
        {
            Debug.Log("noad");
            // No ad is loaded, so a tip is shown and the league stays unchanged.
            TipPop.GenerateStarTip(2);
        }
    }
    private void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }
    private void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        StartCoroutine(DelayAdClose());
    }
    IEnumerator DelayAdClose()
    {
        // Waits one frame, then demotes only if the rewarded handler set adreward; closing without
        // the reward leaves the league as it was.
        yield return null;
        if (adreward)
        {
            nextLeague.SetActive(false);
            Menu3D.Instance.tip.SetActive(false);
            suggestPop.SetActive(false);
            League.Instance.LeagueDown();
            int curLeagueOrder = PlayerPrefs.GetInt("league", 0);
            slider.value = 0;
            float leagueTarget = League.Instance.leagueTarget[curLeagueOrder];
            slider.maxValue = leagueTarget;

            AllScreenKill();
            League.Instance.AnimaFinish += () => { };
            destroyNumber = 0;
        }
        // Handlers are detached and a new video requested in both outcomes, so the next press
        // attaches exactly one of each.
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();
    }
    public void OnDowngradeBtn_Guide()
    {
        // Tutorial path: demotes without an ad, then records the downgrade guide as done and hides
        // its overlays.
        nextLeague.SetActive(false);
        Menu3D.Instance.tip.SetActive(false);
        suggestPop.SetActive(false);
        League.Instance.LeagueDown();
        int curLeagueOrder = PlayerPrefs.GetInt("league", 0);
        slider.value = 0;
        float leagueTarget = League.Instance.leagueTarget[curLeagueOrder];
        slider.maxValue = leagueTarget;

        AllScreenKill();
        League.Instance.AnimaFinish += () => { };
        destroyNumber = 0;
        PlayerPrefs.SetInt("DowngradeGuide", 1);
        downgradeGuide.SetActive(false);
        guide.SetActive(false);
    }
    public void OnCancleBtn()
    {
        suggestPop.SetActive(false);
    }
    public void UpdateValue(float value)
    {
        // Gains below 1 are logged and rejected. Example: target 100, progress 95, gain 10 clamps
        // the slider to 100, saves 100 and opens the next-league prompt.
        if (value < 1)
        {
            Debug.Log("error");
            return;
        }
        slider.value += value;
        PlayerPrefs.SetFloat("leagueProgress", slider.value);

        if (slider.value >= slider.maxValue)
        {
            ShowNextLeague();

            // On the first time the target is reached, the rank-up guide starts, shop and menu
            // close, and timeScale 0 pauses play until the guide resumes it.
            if (PlayerPrefs.GetInt("RankGuide", 0) == 0)
            {
                GuideManager.Instance.rankupGuiding = true;
                GuideManager.Instance.HomeGuide();
                ShootShop3D.Instance.OnShopBackBtn();
                Menu3D.Instance.CloseMenu();
                Time.timeScale = 0;
            }
        }
    }
    public void ClearBall()
    {
        // Each active ball under ballParent is stopped, its speed effect hidden and recoloured,
        // and the ball returned to the pool.
        if (ballParent)
        {
            int count = ballParent.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject ballChild = ballParent.GetChild(i).gameObject;
                if (ballChild.activeSelf)
                {
                    ballChild.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    GameObject ballSpeed = ballChild.GetComponent<Ball3D>().speed;
                    ballSpeed.SetActive(false);
                    var main = ballSpeed.GetComponent<ParticleSystem>().main;
                    // Resets the speed particle's start colour, so the next use of this pooled
                    // ball starts from this colour.
                    main.startColor = new ParticleSystem.MinMaxGradient(new Color(174f / 255f, 210f / 255f, 224f / 255f));

                    MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(ballChild);
                }
            }
        }
    }
    public void RotateFort()
    {
        // Skipped during a battle. Otherwise every fort from index 10 onward drops its current
        // target and aims again at the nearest brick.
        if (Battle.Instance.battling)
        {
            return;
        }

        Transform[] plantforms_go = Plantform3D.Instance.plantforms_go;
        for (int i = 10; i < plantforms_go.Length; i++)
        {
            if (plantforms_go[i] != null)
            {
                plantforms_go[i].GetComponent<TankController>().StopAimNearestBrick();
                plantforms_go[i].GetComponent<TankController>().AimNearestBrick();
            }
        }
    }
    /// <summary>
    /// Sums attack divided by shoot interval over occupied platforms whose names lack "Package",
    /// then applies the upgrade multiplier and the rank attack percent. Example: two forts with
    /// attack 2 and interval 0.5 give 8; with upRatio 1.5 and rankAddition_ATK 20, 8 × 1.5 × 1.2 =
    /// 14.4.
    /// </summary>
    public float GetCurPower()
    {
        Transform[] plantforms_go = Plantform3D.Instance.plantforms_go;
        float power = 0;
        for (int i = 0; i < plantforms_go.Length; i++)
        {
            if (plantforms_go[i] != null)
            {
                if (plantforms_go[i].name.Contains("Package"))
                {
                    continue;
                }

                ShootBall3D sb = plantforms_go[i].GetComponentInChildren<ShootBall3D>();
                power += sb.shootAtack * (1 / sb.shootRate);
            }
        }

        // upLevel is 1-based, hence the minus one when indexing upAddition.
        float upRatio = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
        float rankATKAddition = (100 + PlayerPrefs.GetFloat("rankAddition_ATK", 0)) / 100;
        power = power * upRatio * rankATKAddition;

        return power;
    }
    /// <summary>
    /// Same sum as GetCurPower, without the upgrade and rank multipliers.
    /// </summary>
    public float GetCurPowerReal()
    {
        Transform[] plantforms_go = Plantform3D.Instance.plantforms_go;
        float power = 0;
        for (int i = 0; i < plantforms_go.Length; i++)
        {
            if (plantforms_go[i] != null)
            {
                if (plantforms_go[i].name.Contains("Package"))
                {
                    continue;
                }

                ShootBall3D sb = plantforms_go[i].GetComponentInChildren<ShootBall3D>();
                power += sb.shootAtack * (1 / sb.shootRate);
            }
        }

        return power;
    }
    public float GetNextPower()
    {
        // Threshold of the league after the current one; league 0 reads index 1.
        int curLeagueOrder = PlayerPrefs.GetInt("league", 0) + 1;
        return this.league_power[curLeagueOrder];
    }
    public bool GetFull()
    {
        if (slider.value >= slider.maxValue)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Full-screen clear: every object tagged Brick runs AllDestroied, balls return to the pool,
    /// forts re-aim, the alarm stops, and another clear is blocked for one second.
    /// </summary>
    public void AllScreenKill()
    {
        if (allScreenCD)
        {
            allScreenCD = false;
            GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
            foreach (GameObject item in bricks)
            {
                item.GetComponent<Brick>().AllDestroied();
            }
            ClearBall();
            RotateFort();
            Alarm.Instance.StopAlarm();
            MultiHaptic.HapticHeavy();
            // Invoke finds ResetAllCD by name and runs on scaled time, so the cooldown does not
            // expire while a guide holds timeScale at 0.
            Invoke("ResetAllCD", 1);
            AudioManager.Instance.PlayAudio("boomb");
        }
    }
    /// <summary>
    /// Same clear plus BrickGenerate.ResetParent, with guide triggers driven by destroyNumber.
    /// </summary>
    public void AllScreenKill(bool destroyTrigger)
    {
        if (allScreenCD)
        {
            allScreenCD = false;
            GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
            foreach (GameObject item in bricks)
            {
                item.GetComponent<Brick>().AllDestroied();
            }
            ClearBall();
            RotateFort();
            Alarm.Instance.StopAlarm();
            MultiHaptic.HapticHeavy();
            Invoke("ResetAllCD", 1);
            AudioManager.Instance.PlayAudio("boomb");
            BrickGenerate.Instance.ResetParent();

            // The first clear, while AimGuide is unset, starts the aim guide and pauses play.
            if (PlayerPrefs.GetInt("AimGuide", 0) == 0)
            {
                ShootShop3D.Instance.OnShopBackBtn();
                Menu3D.Instance.CloseMenu();
                GuideManager.Instance.AimGuide();
                Time.timeScale = 0;
            }

            destroyNumber++;
            // From the fifth counted clear, and only above league 0, each further clear reopens
            // the downgrade hint until a league change resets the count.
            if (destroyNumber >= 5 && PlayerPrefs.GetInt("league", 0) > 0)
            {
                DowngradeTip();
            }

            // From the third clear, while SpeedUpGuide is unset, the speed-up guide starts and
            // pauses play.
            if (destroyNumber >= 3 && PlayerPrefs.GetInt("SpeedUpGuide", 0) == 0)
            {
                ShootShop3D.Instance.OnShopBackBtn();
                Menu3D.Instance.CloseMenu();
                GuideManager.Instance.SpeedUpGuide();
                Time.timeScale = 0;
            }
        }
    }
    void ResetAllCD()
    {
        allScreenCD = true;
    }
    void InitLeaguePower()
    {
        // Indexed by league; GetNextPower reads league + 1, so the table needs one entry past the
        // highest league reached.
        league_power = new float[] { 6f, 6f, 42f, 90f, 208f, 516f, 1334f, 3545f, 9613f, 27351f, 81224f, 251052f, 805462f, 2.676617e+06f, 7.704834e+06f, 2.2292654e+07f, 6.4788024e+07f, 1.8902859e+08f, 5.534337e+08f, 1.6253475e+09f, 4.786648e+09f, 1.4132009e+10f, 4.18179e+10f, 1.2399916e+11f, 3.6838084e+11f, 1.0963014e+12f, 3.2678216e+12f, 9.755052e+12f, 2.9160639e+13f, 8.728081e+13f, 2.6155148e+14f, 7.846544e+14f, 2.3564153e+15f, 7.0835274e+15f, 2.1313084e+16f, 6.418283e+16f, 1.9343992e+17f, 5.834566e+17f, 1.7611177e+18f, 5.319479e+18f, 1.6078124e+19f, 4.862652e+19f, 1.4715312e+20f, 4.4556595e+20f, 1.3498624e+21f, 4.0915827e+21f, 1.2408169e+22f, 3.7646913e+22f, 1.1427407e+23f, 3.4702004e+23f, 1.05424684e+24f, 3.1627404e+24f, 9.488222e+24f };
    }
}
