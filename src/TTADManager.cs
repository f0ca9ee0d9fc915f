/*
 * Wraps the TT SDK's rewarded video. Awake creates and loads one ad object, and its OnLoad marks
 * it ready. AutoShowReward clears that flag and shows the ad. When it closes, the handlers
 * attached beforehand run only if the video was watched to its end, then they are dropped and a
 * new load starts. Cross-promotion banners and tracking methods that only log complete the class.
 */
using UnityEngine;
using TTSDK;

/// <summary>
/// The only value; ShowCross(type, pos) does not read it.
/// </summary>
public enum TTADType
{
    Free
}

public enum TTADPos
{
    C
}

/// <summary>
/// 头条广告：激励视频、交叉推广横幅和打点。
/// couldShow is true while a TT rewarded video is loaded and the build is not the Google Play one;
/// otherwise the callers take the AdMob path.
/// </summary>
public class TTADManager : MonoBehaviour
{
    private static TTADManager instance;
    public static TTADManager Instance
    {
        get
        {
            return instance;
        }
    }

    public string rewardAdId;

    public delegate void RewardDe();
    /// <summary>
    /// Runs once after a video was watched to its end, then CheckButton; both are cleared after.
    /// </summary>
    public event RewardDe RewardFinish;
    public event RewardDe CheckButton;

    private TTRewardedVideoAd rewardAd;
    private bool rewardLoaded;

    public bool couldShow
    {
        get
        {
            // This is read on every access, so a Google Play build reports false even with an ad
            // loaded.
            return rewardLoaded && !InstanceCreator.Instance.GooglePlay;
        }
    }

    private void Awake()
    {
        instance = this;
        // Created once; the same object is reloaded after every close.
        rewardAd = TT.CreateRewardedVideoAd(rewardAdId);
        rewardAd.OnLoad += () =>
        {
            // Only this handler sets the flag true, so couldShow turns true again only after a
            // load finishes.
            rewardLoaded = true;
        };
        rewardAd.OnClose += OnRewardClose;
        rewardAd.Load();
    }

    //激励视频
    public void AutoShowReward()
    {
        if (!rewardLoaded)
        {
            return;
        }
        // Cleared before Show, so a second call while the video plays returns at the guard above.
        rewardLoaded = false;
        rewardAd.Show();
    }

    /// <summary>
    /// Drops the handlers an earlier show left, so only the ones added next run.
    /// </summary>
    public void CheckRewardEvent()
    {
        RewardFinish = null;
        CheckButton = null;
    }

    void OnRewardClose(bool isEnded)
    {
        // A video closed early still reaches the clearing below, so its handlers cannot pay out on
        // the next show.
        if (isEnded)
        {
            if (RewardFinish != null)
            {
                // RewardFinish runs before CheckButton.
                RewardFinish();
            }
            if (CheckButton != null)
            {
                CheckButton();
            }
        }
        RewardFinish = null;
        CheckButton = null;
        // Reloading here is what makes the ad ready again for the next AutoShowReward.
        rewardAd.Load();
    }

    //交叉推广横幅
    public void ShowCross(TTADType type, TTADPos pos)
    {
        // C: 屏幕中间
        TT.ShowCrossBanner(Screen.width / 2, Screen.height / 2);
    }

    /// <summary>
    /// Passes screen coordinates straight to the SDK; the other overload always uses the screen
    /// centre.
    /// </summary>
    public void ShowCross(int x, int y)
    {
        TT.ShowCrossBanner(x, y);
    }

    public void CloseCross()
    {
        TT.HideCrossBanner();
    }

    #region 打点
    /// <summary>
    /// The methods in this region only write their name and arguments to the console.
    /// </summary>
    public void Ad_Show_Event(string place)
    {
        Debug.Log("Ad_Show_Event " + place);
    }

    public void Ad_Button_Click(string place)
    {
        Debug.Log("Ad_Button_Click " + place);
    }

    public void Ad_View(string place)
    {
        Debug.Log("Ad_View " + place);
    }

    public void Click_Award(string place)
    {
        Debug.Log("Click_Award " + place);
    }

    public void Consume_Star(string place, int number)
    {
        Debug.Log("Consume_Star " + place + " " + number);
    }

    public void Get_Coins(int number, string place)
    {
        Debug.Log("Get_Coins " + number + " " + place);
    }

    public void Get_Virtual_Items(string item)
    {
        Debug.Log("Get_Virtual_Items " + item);
    }

    public void Daily_Reward(int day, string doubled)
    {
        Debug.Log("Daily_Reward " + day + " " + doubled);
    }

    public void Battle(string fortLevel, string integral, string result)
    {
        Debug.Log("Battle " + fortLevel + " " + integral + " " + result);
    }

    public void Quest(string level, string result)
    {
        Debug.Log("Quest " + level + " " + result);
    }

    public void Update_Level(int level)
    {
        Debug.Log("Update_Level " + level);
    }

    public void Update_Level_Rank(int rank)
    {
        Debug.Log("Update_Level_Rank " + rank);
    }

    public void Downgrade_Level_Rank(int rank)
    {
        Debug.Log("Downgrade_Level_Rank " + rank);
    }
    #endregion
}
