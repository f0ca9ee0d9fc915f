/*
 * Runs the gold buy button that spawns forts, along with the shop panel, a speed-up flag and game
 * pausing. OnBuyBtn picks a tier from the saved max fort level and stores it in tempIndex and
 * tempPrice. It then either spawns through GenerateFortNormal or, after enough qualifying buys,
 * opens a level-up offer whose callbacks are GenerateFortNormal and GenerateFort. Prices grow with
 * a per-tier buyTimes counter in PlayerPrefs and are scaled by ShopManager's downAddition factor.
 * UpdateBuyBtn recomputes the price label, and CheckBuyBtn enables or dims the button against the
 * saved gold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShootShop : MonoBehaviour
{
    FortGenerate3D fortGenerate;
    GameObject targetFort;
    GameObject[] healthText;
    Vector3 goldInitPos, starInitScale;
    /// <summary>
    /// Tier and base price chosen by the last OnBuyBtn. The generate methods read them, so OnBuyBtn
    /// must run before either is called.
    /// </summary>
    int tempIndex;
    float tempPrice;

    public GameObject speedUpPop,shop;
    public Transform goldTrans,starTrans;

    [HideInInspector]
    public bool speedUp = false;

    /// <summary>
    /// Set to false for 0.15 s after each accepted press, so rapid taps are dropped.
    /// </summary>
    bool buycd = true;

    /// <summary>
    /// Set to 1 normally and 0.5 while speed-up is on, by StartSpeedUp, StopSpeedUp and
    /// SpeedNormal.
    /// </summary>
    public float speed= 1;

    private static ShootShop instance;
    public static ShootShop Instance
    {
        get
        {
            return instance;
        }
    }
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        fortGenerate = GameObject.Find("FortGenerate").GetComponent<FortGenerate3D>();
        healthText = GameObject.FindGameObjectsWithTag("healthText");
        // healthText is captured once here, so objects tagged later are not re-shown by
        // OnShopBackBtn.
        targetFort =FortManager3D.Instance.forts[0].gameObject;

        UpdateBuyBtn();
    }

    public Transform goldPos;

    public void OnBuyBtn()
    {
        // Drops the press while the cooldown is running; otherwise starts a new cooldown.
        if (!buycd) return;
        StartCoroutine(BuyCD());

        //新手引导触发
        if (PlayerPrefs.GetInt("BuyGuide", 0) == 1)
        {
            // The check for 1 runs before the check for 0, so one press can't pass both. The first
            // press moves the guide step from 0 to 1, and only the second press shows the merge
            // guide and sets it to 2.
            PlayerPrefs.SetInt("BuyGuide", 2);
            Progress.Instance.guide.SetActive(true);
            //合成提示
            GuideManager.Instance.MergeGuide();
        }

        // 首次引导
        if (PlayerPrefs.GetInt("BuyGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("BuyGuide", 1);
        }



        // Only buys when the platform has a free slot; otherwise the full tip is shown.
        if (!Plantform3D.Instance.CheckFullFort())
        {
            int curFortLV = PlayerPrefs.GetInt("maxFortLv", 1);
            int index = 0;
            float initPrice = 0;
            // Tier table: levels 1–5 give tier 0 at 100, levels 6–9 give tier 1 at 1500, and
            // levels 10–12 give tier 2 at 1500×3.1 = 4650. Above 12 the tier is level−9; for
            // example, level 14 gives tier 5 at 1500×3.1⁴ ≈ 138,528.
            if (curFortLV <= 5) 
            {
                index = 0;
                initPrice = 100;
            }
            else if (curFortLV <= 9)
            {
                index = 1;
                initPrice = 1500;
            }
            else if (curFortLV <= 12)
            {
                index = 2;
                initPrice = 1500 * Mathf.Pow(3.1f, index - 1);
            }
            else
            {
                index = curFortLV - 9;
                initPrice = 1500 * Mathf.Pow(3.1f, index - 1);
            }
            
            tempIndex = index;
            tempPrice = initPrice;

            int flag = PlayerPrefs.GetInt("FortLevelUp", 0);
            // An offer needs at least 10 counted buys and index+1 strictly between curFortLV−10
            // and curFortLV−5. For example, at level 14 index+1 is 6, and 4 < 6 < 9 qualifies; at
            // level 6 index+1 is 2, which is not below 1.
            if ( flag >= 10 && index + 1 < curFortLV-5 && index + 1 > curFortLV - 10 && index + 1 >0)
            {
                // Both outcomes are subscribed here and FortLevelUp decides which one runs. The
                // counter resets to 0, so the next offer needs ten more qualifying buys.
                FortLevelUp.Instance.OpenPop(index + 1);
                FortLevelUp.Instance.AdBackQuick += GenerateFortNormal;
                FortLevelUp.Instance.AdFinishQuick += GenerateFort;
                PlayerPrefs.SetInt("FortLevelUp", 0);
            }
            else
            {
                GenerateFortNormal();
                Plantform3D.Instance.SaveFort();
                // The counter grows only on buys that fall in the same range the offer checks, so
                // buys outside it never count toward an offer.
                if (index + 1 < curFortLV - 5 && index + 1 > curFortLV - 10 && index + 1 > 0)
                {
                    PlayerPrefs.SetInt("FortLevelUp", flag + 1);
                }
            }
        }
        else
        {
            TipPop.Instance.ShowFull();
        }
    }

    private IEnumerator BuyCD()
    {
        buycd = false;
        yield return new WaitForSeconds(0.15f);
        buycd = true;
    }

    /// <summary>
    /// Charges the price shown for this buy, then turns tempPrice into the next displayed price. At
    /// index 0 the price is rebased: 100 × 1.07^buyTime, shown × 1.07. With buyTime 3 that is
    /// 122.5, so the label shows about 131 × addition.
    /// </summary>
    private void GenerateFortNormal()
    {
        targetFort = FortManager3D.Instance.forts[tempIndex].gameObject;
        fortGenerate.GenerateFort(targetFort);
        // buyTime is read before the increment, so the charge uses the pre-buy count and the new
        // label uses one more. For tier 0 that is 100×1.07^(buyTime+1).
        int buyTime = PlayerPrefs.GetInt("buyTimes" + tempIndex, 0);
        PlayerPrefs.SetInt("buyTimes" + tempIndex, buyTime + 1);
        // downLevel is 1-based, so downLevel 1 reads downAddition[0].
        float addition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        // Charges the price shown for this buy (UpdateBuyBtn's), which grows with buyTime.
        Gold.Instance.UseGold((tempIndex == 0 ? 100 * Mathf.Pow(1.07f, buyTime) : tempPrice * Mathf.Pow(1.175f, buyTime)) * addition);

        if (tempIndex == 0)
        {
            tempPrice = 100 * Mathf.Pow(1.07f, buyTime);
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit((tempPrice * 1.07f) * addition);
            CheckBuyBtn((tempPrice * 1.07f) * addition);
        }
        else
        {
            // From here tempPrice holds the grown price rather than the tier base; the next
            // OnBuyBtn resets it from the table.
            tempPrice = tempPrice * Mathf.Pow(1.175f, buyTime);
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit((tempPrice * 1.175f) * addition);
            CheckBuyBtn((tempPrice*1.175f)* addition);
        }
    }

    /// <summary>
    /// Spawns the fort two tiers above tempIndex and bumps that tier's counter, but charges
    /// tempPrice × addition, the current tier's base. For example, at level 14 it spawns forts[7]
    /// and charges about 138,528 × addition.
    /// </summary>
    private void GenerateFort()
    {
        
        targetFort = FortManager3D.Instance.forts[tempIndex+2].gameObject;
        fortGenerate.GenerateFort(targetFort);
        int buyTime = PlayerPrefs.GetInt("buyTimes" + (tempIndex + 2), 0);
        PlayerPrefs.SetInt("buyTimes" + (tempIndex + 2), buyTime + 1);
        float addition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        Gold.Instance.UseGold(tempPrice* addition);

        if (tempIndex+2 == 0)
        {
            tempPrice = 100 * Mathf.Pow(1.07f, buyTime);
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit((tempPrice * 1.07f) * addition);
            CheckBuyBtn((tempPrice * 1.07f) * addition);
        }
        else
        {
            tempPrice = tempPrice * Mathf.Pow(1.175f, buyTime);
            transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit((tempPrice * 1.175f)*addition);
            CheckBuyBtn((tempPrice * 1.175f) * addition);
        }
        // The button goes on with its own tier's next price, not the offered unit's.
        UpdateBuyBtn();
    }

    /// <summary>
    /// Found on the first shop open and reused by OnShopBackBtn, so a back call only works after an
    /// open has filled them.
    /// </summary>
    GameObject menuGO,levelModeGo;

    //商店按钮
    public void OnShopBtn()
    {
        ShopManager.Instance.InitShopAll();
        
        if (menuGO == null)
        {
            menuGO =  GameObject.FindObjectOfType<Menu3D>().gameObject;
        }
        if (levelModeGo == null)
        {
            levelModeGo = GameObject.FindObjectOfType<LevelMode>().gameObject;
        }

        menuGO.SetActive(false);
        levelModeGo.SetActive(false);

        shop.SetActive(true);
        // SetUpdate(true) lets these tweens play in unscaled time, since timeScale is set to 0 at
        // the end of this method.
        goldTrans.DOScale(1.15f, 0.3f).SetUpdate(true);
        // The gold position and star scale are saved before the move tween advances, so
        // OnShopBackBtn can return them to these values.
        goldInitPos = goldTrans.localPosition;
        starInitScale = starTrans.localScale;
        goldTrans.DOMove(goldPos.position, 0.3f).SetUpdate(true);

        //暂时停止游戏
        Time.timeScale = 0;
    }

    public void OnShopBackBtn()
    {
        // A back call while the shop is closed changes nothing.
        if (shop.activeSelf)
        {
            foreach (var item in healthText)
            {
                item.SetActive(true);
            }

            shop.SetActive(false);
            UpdateBuyBtn();
            // These tweens run on scaled time and can play because timeScale is restored to 1 in
            // the same call.
            goldTrans.DOScale(1, 0.3f);
            goldTrans.DOLocalMove(goldInitPos, 0.3f);
            starTrans.DOScale(starInitScale, 0.3f);
            Time.timeScale = 1;

            menuGO.SetActive(true);
            levelModeGo.SetActive(true);
        }
    }

    //加速按钮
    public void OnSpeedBtn()
    {
        speedUpPop.SetActive(true);
        // Pauses the game while the speed-up popup is shown.
        Time.timeScale = 0;
    }

    public void StartSpeedUp()
    {
        speed = 0.5f;
        speedUp = true;
    }

    public void StopSpeedUp()
    {
        speed = 1f;
        speedUp = false;
    }

    private IEnumerator SpeedNormal()
    {
        // After 150 scaled seconds this restores the same state as StopSpeedUp.
        yield return new WaitForSeconds(150);
        speed = 1f;
        speedUp = false;
    }

    private void CloseBtn()
    {
        // Disables the button and dims it and its price, tank and gold children to 40% alpha;
        // ShowBtn restores full alpha and interactivity.
        transform.Find("buy").GetComponent<Button>().interactable = false;
        transform.Find("buy").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("tank").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("gold").GetComponent<Image>().color = new Color(1, 1, 1, 0.4f);
    }

    private void ShowBtn()
    {
        transform.Find("buy").GetComponent<Button>().interactable = true;
        transform.Find("buy").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("price").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("tank").GetComponent<Image>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("gold").GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    public void UpdateBuyBtn()
    {
        int curFortLV = PlayerPrefs.GetInt("maxFortLv", 1);
        int level = 0;
        float curPrice = 0;
        // Uses the same tier table as OnBuyBtn, but the price always starts from the tier base.
        // For example, tier 1 with buyTime 2 gives 1500×1.175² ≈ 2070.94 × addition.
        if (curFortLV <= 5)
        {
            level = 0;
            curPrice = 100;
        }
        else if (curFortLV <= 9)
        {
            level = 1;
            curPrice = 1500;
        }
        else if (curFortLV <= 12)
        {
            level = 2;
            curPrice = 1500 * Mathf.Pow(3.1f, level - 1);
        }
        else
        {
            level = curFortLV - 9;
            curPrice = 1500 * Mathf.Pow(3.1f, level - 1);
        }
        
        int buyTime = PlayerPrefs.GetInt("buyTimes" + level, 0);

        float addition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (level == 0 )
        {
            curPrice = 100 * Mathf.Pow(1.07f, buyTime) * addition;
        }
        else
        {
            curPrice = curPrice * Mathf.Pow(1.175f, buyTime) * addition;
        }

        transform.Find("buy").Find("price").GetComponent<Text>().text = Conversion.StringUnit(curPrice);
        // The tank icon follows the tier, indexed directly into fortSprite.
        transform.Find("buy").Find("tank").GetComponent<Image>().sprite = ShopManager.Instance.fortSprite[level];
        CheckBuyBtn(curPrice);

    }

    private void CheckBuyBtn(float curPrice)
    {
        // Gold is stored as a string, defaulting to "1000" when unsaved. The button is enabled
        // when FloatCompare returns true for that gold against the price.
        if (Conversion.FloatCompare(float.Parse(PlayerPrefs.GetString("Gold", "1000")), curPrice))
        {
            ShowBtn();
        }
        else
        {
            CloseBtn();
        }
    }
}
