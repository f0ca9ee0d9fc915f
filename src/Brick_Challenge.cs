/*
 * Runs one brick in the challenge mode. Each ball collision subtracts the ball's attack from the
 * brick's health and refreshes the health label. A surviving brick plays hit effects. A brick at
 * zero or below goes through the destroy steps and then a pass check, which opens a popup once no
 * tagged bricks remain. The popup's buttons finish the level normally or with a doubled reward
 * after a rewarded ad; the AdMob path ends in the ad-closed handler, which detaches itself and
 * requests the next ad.
 */
using DG.Tweening;
using UnityEngine;


public class Brick_Challenge : MonoBehaviour
{
    TextMesh healthText;
   /// <summary>
   /// Remaining health; it can go below zero, and the label shows whatever value results.
   /// </summary>
   public float healthInt;
    public GameObject brickShadow;
    /// <summary>
    /// Set by the AdMob reward callback and read when the ad closes, to choose between the doubled
    /// and the normal pass.
    /// </summary>
    bool adreward;
   void Start()
    {     
        // Needs a child named "health" with a TextMesh; the label is set from the inspector value
        // before any hit.
        healthText = transform.Find("health").GetComponent<TextMesh>();
        string str = Conversion.StringUnitBrick(healthInt);
        healthText.text = str;       
    
    }


    private void OnCollisionEnter(Collision coll)
    {
        // Every object that collides with a brick must carry a BallAtk component, or this line
        // throws.
        float cur = coll.gameObject.GetComponent<BallAtk>().atk;
        healthInt -= cur;       
       

        if (healthInt > 0)
        {
            // The ball's transform is passed in so the hit particles appear where the ball struck,
            // not at the brick's centre.
            BrickAttacked(coll.transform);
        }
        else
        {
            // Destroy is deferred to the end of the frame, so a removed brick's tag is cleared
            // before the pass check; otherwise that check and later tag searches in the same frame
            // would still count this brick.
            if (transform.name.StartsWith("Brick_normal"))
            {
                gameObject.tag = "Untagged";
            }
            BrickDestroied();
           
        }

        healthText.text = Conversion.StringUnitBrick(healthInt);

        // Only bricks named "Brick_normal..." are removed at zero health.
        if (healthInt <= 0 && transform.name.StartsWith("Brick_normal"))
        {
            Destroy(gameObject);           
        }


     
    }
    /// <summary>
    /// Unlike the zero-health path, this removes the brick whatever its name and always spawns the
    /// destroy particles.
    /// </summary>
    public void AllDestroied()
    {
        GameObject go = Instantiate(PSManager.Instance.DestroyPS, transform.position, Quaternion.identity);
        Destroy(go, 2);   

        Destroy(gameObject);
    }
    /// <summary>
    /// The particle copy is parented to the brick, so it is removed with the brick if the brick
    /// goes first. On normal bricks the shadow copy grows to 1.5 and fades to 0.3 alpha over 0.2 s,
    /// then destroys itself when the scale tween completes.
    /// </summary>
    void BrickAttacked(Transform trans)
    {
        GameObject go = Instantiate(PSManager.Instance.AtkPS, trans.position, Quaternion.identity, transform);
        Destroy(go, 2);   

        GameObject impactFaces = Instantiate(brickShadow, transform);
        Transform temptran = impactFaces.transform;
        temptran.localPosition = Vector3.zero;
        if (transform.name.StartsWith("Brick_normal"))
        {
            temptran.DOScale(1.5f, 0.2f).OnComplete(() =>
            {
               
                Destroy(impactFaces);
            });
            (temptran.GetComponent<MeshRenderer>().material).DOFade(0.3f, 0.2f);
        }
       
            
                
    }


    /// <summary>
    /// Particles are limited to normal bricks, but the haptic pulse, the alarm check and the pass
    /// check run for every brick that reaches zero.
    /// </summary>
    private void BrickDestroied()
    {
        //砖块被完全消除--------------------------------------------------------------------
        if (transform.name.StartsWith("Brick_normal"))
        {
            GameObject go = Instantiate(PSManager.Instance.DestroyPS, transform.position, Quaternion.identity);
            Destroy(go, 2);         
        }

        MultiHaptic.HapticHeavy();
      
        // The alarm is stopped only while the nearest brick distance reported by BrickMesh is
        // still positive.
        if (BrickMesh.Instance.GetNearestDistance() > 0)
        {
            //解除报警---------------
            Alarm.Instance.StopAlarm();
        }       


        CheckChallengePass();
    }

   private void CheckChallengePass()
    {

        // The count is read after this brick's tag was cleared in OnCollisionEnter, so the brick
        // that just broke is not counted.
        if(GameObject.FindGameObjectsWithTag("Brick").Length<=1)//就剩地面了
        {
            // Unity appends "(Clone)" to instantiated names, so this finds an open popup and keeps
            // a second break in the same pass from stacking another one.
            if(GameObject.Find("PassPop(Clone)"))
            {
                return;
            }

            GameObject go = Instantiate(Challenge.Instance.PassPop, GameObject.Find("Canvas").transform);

            //禁用射击---------------------------
            GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall3D>().shootSwitch = false;

            // Normal pass: the level is passed without doubling, the scene is cleared, success is
            // reported to both analytics managers, and then the platform is reset.
            go.transform.Find("yes").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
            {
                Challenge.Instance.PassChallengeLv(false);
                Challenge.Instance.DestroyScene();
                Destroy(go);
                TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "success");
                AdjustManager.Instance.AdJustEvent_Challenge(Challenge.Instance.curLv.ToString(), "success");
                Challenge.Instance.ResetPlantform();
            });

            go.transform.Find("double").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate ()
            {
                // When the TTAD manager can show an ad, its RewardFinish event runs the doubled
                // pass, and the return skips the AdMob path.
                if (TTADManager.Instance.couldShow)
                {
                    TTADManager.Instance.Ad_Show_Event("DoubleChallenge");
                    TTADManager.Instance.Ad_Button_Click("DoubleChallenge");
                    TTADManager.Instance.AutoShowReward();
                    TTADManager.Instance.CheckRewardEvent();
                    TTADManager.Instance.RewardFinish += delegate ()
                    {
                        TTADManager.Instance.Ad_View("DoubleChallenge");
                        Challenge.Instance.PassChallengeLv(true);
                        Challenge.Instance.DestroyScene();
                        Destroy(go);
                        TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "success");
                        AdjustManager.Instance.AdJustEvent_Challenge(Challenge.Instance.curLv.ToString(), "success");
                        Challenge.Instance.ResetPlantform();
                    };
                    return;
                }
                AdjustManager.Instance.AdJustEvent_AdClick("DoubleChallenge");
                // If no AdMob video is loaded, the popup stays open and only a tip is shown, so
                // the player can still press "yes".
                if (AdMobManager.Instance.rewardBasedVideo.IsLoaded())
                {
                    AdMobManager.Instance.rewardBasedVideo.Show();
                    AdjustManager.Instance.AdJustEvent_AdShow("DoubleChallenge");
                    Destroy(go);
                    // Cleared before subscribing so a reward flag left from an earlier ad can't
                    // double this pass.
                    adreward = false;
                    AdMobManager.Instance.rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
                    AdMobManager.Instance.rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
                }
                else
                {
                    TipPop.GenerateStarTip(2);
                }
            });
            

        }

    
    }

    void RewardBasedVideo_OnAdRewarded(object sender, GoogleMobileAds.Api.Reward e)
    {
        adreward = true;
    }
    /// <summary>
    /// Both outcomes pass the level; only a completed reward doubles it. The handlers are detached
    /// each time so the next ad on this brick doesn't run them twice, and a new video is requested.
    /// </summary>
    private void RewardBasedVideo_OnAdClosed(object sender, System.EventArgs e)
    {
        if (adreward)
        {
            Challenge.Instance.DelayPassChallengeLv(true);
            Challenge.Instance.DestroyScene();
            Challenge.Instance.DelayResetPlantform();
        }
        else
        {
            Challenge.Instance.DelayPassChallengeLv(false);
            Challenge.Instance.DestroyScene();
            Challenge.Instance.ResetPlantform();
        }

        AdMobManager.Instance.rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
        AdMobManager.Instance.rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        AdMobManager.Instance.RequestRewardBasedVideo();

    }

}
