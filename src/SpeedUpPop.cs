/*
 * Runs the speed-up popup, which grants a timed boost for stars, for free, or for a rewarded ad,
 * and shows the time left on a label and two fill bars. Each grant path starts the boost with a
 * 300-second timer when none is running, otherwise extends the timer by 300 seconds up to an hour,
 * then shows the boost effect. CountDown coroutines poll Timer every real second to redraw the
 * label and bars, and OnBackBtn shrinks the popup and sets Time.timeScale back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TTSDK;
using UnityEngine.UI;

public class SpeedUpPop : MonoBehaviour
{
    public Text starText;
    private int starPrice;
    public Text remaining;
    public Button adbtn;
    public Button starbtn;
    public Transform _image;
    public Transform _content;
    public Transform _timeBar;
    public Transform _adbtn;
    public Transform _starbtn;
    public Transform _back;
    public Image fillImage;
    public Image fillImage2;
    public GameObject freeBtn;
    
    private bool firstSpeedUp;
    /// <summary>
    /// Assigned in Awake; the accessor returns whichever instance woke last, or null before any
    /// has.
    /// </summary>
    private static SpeedUpPop instance;
    public static SpeedUpPop Instance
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

    public void InitSpeedUp()
    {
        ShopManager.Instance.commonStar.SetActive(true);
        CheckButton();
        Show();
        // Starts another redraw loop only while a boost runs; otherwise the label and bars are
        // zeroed directly.
        if(ShootShop3D.Instance.speedUp)
        {
            StartCoroutine(CountDown());
        }
        else
        {
            remaining.text = "00:00";
            fillImage.fillAmount = 0;
            fillImage2.fillAmount = 0;
        }
        firstSpeedUp = false;
    }

    void Start() 
    {
        // Starts the redraw loop half a second after Start, so the label and bars track the timer
        // before the popup is first opened.
        Invoke("RestoreCD",0.5f);  
    }

    void RestoreCD()
    {
        StartCoroutine(CountDown());
    }

    private void CheckButton()
    {
        starPrice = ShopManager.Instance.GetStarPrice();
        starText.text = starPrice.ToString();
    }

    public void OnBackBtn()
    {
        Transform t = ShootShop3D.Instance.speedUpPop.transform;  
        // Unscaled time lets the close tween run even when Time.timeScale is zero; cleanup waits
        // for the tween, while freeBtn is hidden at once.
        t.DOScale(0,0.3f).OnComplete(() =>
        {
            Reset();
            Time.timeScale = 1; 
            t.localScale = Vector3.one;
            t.gameObject.SetActive(false);
            Gold.Instance.popCount--;
            ShopManager.Instance.commonStar.SetActive(false);
        }).SetEase(Ease.InBack).SetUpdate(true);
        freeBtn.SetActive(false);
    }

    public void OnStarBtn()
    {
        // If the saved star count falls short of the price, only a tip is shown and nothing is
        // spent.
        if(PlayerPrefs.GetInt("star",0) >= starPrice)
        {
            PlayerPrefs.SetInt("SpeedUpGuide",1);
            Diamond.Instance.UseDiamond(starPrice);
            TTADManager.Instance.Consume_Star("SpeedUp", starPrice);
            AdjustManager.Instance.AdJustEvent_UseStar("SpeedUp", starPrice);
            // A first purchase starts the boost and a 300-second timer and tweens both bars toward
            // time/3600; a purchase during a boost only extends it.
            if(!ShootShop3D.Instance.speedUp)
            {
                firstSpeedUp = true;
                ShootShop3D.Instance.StartSpeedUp();
                StartCountDown();
                fillImage.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
                fillImage2.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
            }
            else
            {
                AddCountDown();
            }
            CheckButton();
            PSManager.Instance.SpeedUpAnima.SetActive(true);
        }
        else
        {
            TipPop.GenerateStarTip(1);
        }
    }

    public void OnFreeBtn()
    {
         // Grants the same boost as OnStarBtn with no cost or check, then closes the popup.
         if(!ShootShop3D.Instance.speedUp)
            {
                firstSpeedUp = true;
                ShootShop3D.Instance.StartSpeedUp();
                StartCountDown();
                fillImage.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
                fillImage2.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
            }
            else
            {
                AddCountDown();
            }
            CheckButton();
            PSManager.Instance.SpeedUpAnima.SetActive(true);
            OnBackBtn();
    }

    public void OnAdBtn()
    {
        if(TTADManager.Instance.couldShow)
        {
            TTADManager.Instance.Ad_Show_Event("DoubleSpeed");
            TTADManager.Instance.Ad_Button_Click("DoubleSpeed");
            TTADManager.Instance.AutoShowReward();
            TTADManager.Instance.CheckRewardEvent();      
            // Runs when the ad manager raises RewardFinish: grants the boost and sets the
            // SpeedUpGuide key.
            TTADManager.Instance.RewardFinish += () =>
            {
                TTADManager.Instance.Ad_View("DoubleSpeed");
                if(!ShootShop3D.Instance.speedUp)
                {
                    firstSpeedUp = true;
                    ShootShop3D.Instance.StartSpeedUp();
                    StartCountDown();
                    fillImage.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
                    fillImage2.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
                }
                else
                {
                    AddCountDown();
                }
                PSManager.Instance.SpeedUpAnima.SetActive(true);
                PlayerPrefs.SetInt("SpeedUpGuide",1);
            };
            TTADManager.Instance.CheckButton += () =>
            {
                CheckButton();
            };
        }
        else
        {
            AdjustManager.Instance.AdJustEvent_AdClick("DoubleSpeed");
            if(AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                AdMobManager.Instance.rewardBasedVideo.Show();
                AdjustManager.Instance.AdJustEvent_AdShow("DoubleSpeed");
                // Cleared before showing, so only a reward raised for this viewing counts when the
                // ad closes.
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
    void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }
    /// <summary>
    /// Grants the boost only if OnAdRewarded fired for this viewing, then detaches both handlers so
    /// a later ad cannot trigger them, and requests the next video.
    /// </summary>
    void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        if(adreward)
        {
            if(!ShootShop3D.Instance.speedUp)
            {
                firstSpeedUp = true;
                ShootShop3D.Instance.StartSpeedUp();
                StartCountDown();
                fillImage.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
                fillImage2.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
            }
            else
            {
                AddCountDown();
            }
            PSManager.Instance.SpeedUpAnima.SetActive(true);
            PlayerPrefs.SetInt("SpeedUpGuide",1);
        }
        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;      
        AdMobManager.Instance.RequestRewardBasedVideo();
    }

    private void Show()
    {
        _image.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        _content.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.07f);
        _timeBar.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.14f);
        _adbtn.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.21f);
        _starbtn.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.28f);
        _back.DOScale(1,0.3f).SetEase(Ease.OutBack).SetUpdate(true).SetDelay(0.35f);
    }

    /// <summary>
    /// Collapses the back, ad and star buttons, content and image to zero so the next Show grows
    /// them from nothing.
    /// </summary>
    private void Reset()
    {
        _back.localScale = Vector3.zero; 
        _adbtn.localScale = Vector3.zero; 
        _content.localScale = Vector3.zero; 
        _image.localScale = Vector3.zero; 
        _starbtn.localScale = Vector3.zero;
    }


    public void StartCountDown()
    {
        Timer.Instance.StartCountDown(300);
        StartCoroutine(CountDown());
    }
    public void AddCountDown()
    {
        // Extends by 300 seconds but never past 3600: with 3400 left the timer jumps to 3600; with
        // 1000 left it becomes 1300 and the bars tween to about 0.36. The capped branch sets no
        // tween; the bars catch up on the next CountDown tick.
        if(Timer.Instance.moneyTimeInt > 3300)
        {
            Timer.Instance.StartCountDown(3600);
        }
        else
        {
            Timer.Instance.StartCountDown(Timer.Instance.moneyTimeInt+300);
            fillImage.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
            fillImage2.DOFillAmount(Timer.Instance.moneyTimeInt/3600f,0.5f).SetUpdate(true);
        }
    }

    /// <summary>
    /// Loops for the component's life; realtime waits keep it ticking whatever Time.timeScale is.
    /// Bars are full at 3600 seconds and half at 1800. With no boost it waits first, then sets the
    /// bars from the time read before the wait; during a boost it sets them first.
    /// </summary>
    private IEnumerator CountDown()
    {
        while(true)
        {           
            int time = Timer.Instance.moneyTimeInt;
            remaining.text = Timer.Instance.FormatTime(time);
            
            if(!ShootShop3D.Instance.speedUp)
            {
                yield return new WaitForSecondsRealtime(1);
                fillImage.fillAmount = time/3600f;
                fillImage2.fillAmount = time/3600f;
            }
            else
            {
                fillImage.fillAmount = time/3600f;
                fillImage2.fillAmount = time/3600f;
                yield return new WaitForSecondsRealtime(1);
            }
        }
    }
}
