/*
 * Runs the in-world buy button that spends gold to spawn the quick-buy fort tier, which is picked
 * from the highest fort level saved in PlayerPrefs. OnBuyBtn sits behind a 0.15 s cooldown and
 * checks board space and gold against curPrice. It then either spawns through GenerateFortNormal,
 * or on an eligible purchase once the FortLevelUp counter reaches 10, hands off to FortLevelUp,
 * whose callbacks later run GenerateFortNormal or GenerateFort. Each tier's price grows
 * geometrically with its own purchase count, stored under "buyTimes" plus the index, and is scaled
 * by a ShopManager discount factor. UpdateBuyBtn and UpdateFort redraw the price label and the
 * preview model from the same tier mapping.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ShootShop3D : MonoBehaviour
{
    private static ShootShop3D instance;
    public static ShootShop3D Instance
    {
        get { return instance; }
    }

    // 引用参数
    FortGenerate3D fortGenerate;
    Plantform3D plantform;
    FortManager3D fortManager;

    private GameObject targetFort;
    /// <summary>
    /// Set by OnBuyBtn and read later by the FortLevelUp callbacks, so it must hold the tier of the
    /// buy that opened the offer.
    /// </summary>
    private int tempIndex;//生产的炮台index
    /// <summary>
    /// Holds the tier's base price when set in OnBuyBtn; GenerateFortNormal and GenerateFort
    /// overwrite it with the grown price.
    /// </summary>
    private float tempPrice;

    /// <summary>
    /// Already includes the discount factor; OnBuyBtn compares saved gold against it.
    /// </summary>
    private float curPrice;//购买按钮上的价格
    
    public GameObject speedUpPop;
    public GameObject shop;
    public GameObject buyAlarm;//购买按钮上的动画

    [HideInInspector] public float speed = 1f;
    [HideInInspector] public bool speedUp;

    public Transform goldPos;

    /// <summary>
    /// True while a buy is allowed; BuyCD clears it for 0.15 s.
    /// </summary>
    private bool buycd = true;


    private int tempPerfect;//这个快速购买晋升炮台的次数
    /// <summary>
    /// Never reset here, so from the third shortfall on, every failed buy calls CheckBankGuide.
    /// </summary>
    private int notNumber = 0;//金额不足的次数
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        fortGenerate = FortGenerate3D.Instance;
        plantform = Plantform3D.Instance;
        fortManager = FortManager3D.Instance;
        targetFort = FortManager3D.Instance.forts[0].gameObject;
        // Back from the challenge the kept Timer does not start again: its speed-up goes on here.
        if (Timer.Instance.moneyTimeInt > 0)
        {
            StartSpeedUp();
        }
        // Sets curPrice before any tap, so the first buy is checked against the current tier's
        // price.
        UpdateBuyBtn();
        UpdateFort();
    }

    public void OnBuyBtn()
    {
        if (!buycd)
        {
            return;
        }
        // The cooldown starts even when the buy then fails for space or gold.
        StartCoroutine(BuyCD());
        if (!plantform.CheckFullFort())
        {
             // Gold is saved as a string with a default of 1000, and the comparison is strict, so
             // gold exactly equal to the price is refused.
             if (float.Parse(PlayerPrefs.GetString("Gold", "1000")) > curPrice)
            {
                var maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
                int quickIndex = 0;//快速购买的炮台
                float price = 0;
                // Maps the highest level to a tier: 1–5 gives 0, 6–9 gives 1, 10–12 gives 2, and
                // 13 and up give maxLv-9. For example, maxLv 14 gives tier 5 with base 1500*3.1^4,
                // about 138,528.
                if (maxLv <= 5)
                {
                    quickIndex = 0;
                    price = 100f;
                }
                else if (maxLv <= 9)
                {
                    quickIndex = 1;
                    price = 1500f;
                }
                else if (maxLv <= 12)
                {
                    quickIndex = 2;
                    price = 1500f * Mathf.Pow(3.1f, quickIndex - 1);
                }
                else
                {
                    quickIndex = maxLv - 9;
                    price = 1500f * Mathf.Pow(3.1f, quickIndex - 1);
                }
                tempIndex = quickIndex;
                tempPrice = price;



                // Counts eligible normal buys; once it reaches 10, the next eligible buy opens the
                // level-up offer instead.
                var tempLv = PlayerPrefs.GetInt("FortLevelUp", 0);
                if (tempLv >= 10)
                {
                    // Holds whenever maxLv is 8 or more: at maxLv 8, tier 1 gives 2 < 3 and 2 >
                    // -2; at maxLv 7, 2 < 2 fails.
                    if(quickIndex +1 < maxLv - 5 && quickIndex + 1  >maxLv - 10&& quickIndex + 1 > 0)
                    {
                        // Returns without charging: the back callback spawns the normal tier, the
                        // finish callback spawns two tiers higher, and each then saves the board.
                        FortLevelUp.Instance.OpenPop(quickIndex + 1);
                        FortLevelUp.Instance.AdBackQuick += GenerateFortNormal;
                        FortLevelUp.Instance.AdFinishQuick += GenerateFort;
                        FortLevelUp.Instance.AdBackQuick += plantform.SaveFort;
                        FortLevelUp.Instance.AdFinishQuick += plantform.SaveFort;
                        PlayerPrefs.SetInt("FortLevelUp", 0);
                        return;
                    }
                   
                }
                // Spawns and pays first, then saves the board, then counts toward the next offer.
                GenerateFortNormal();
                plantform.SaveFort();
                if (quickIndex + 1 < maxLv - 5 && quickIndex + 1 > maxLv - 10 && quickIndex + 1 > 0)
                {
                    PlayerPrefs.SetInt("FortLevelUp", tempLv + 1);
                }
                UpdateFort();
            }
            else//金币少
            {
                if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified) 
                {
                    TipPop.GenerateTip("金币不足", 0.2f, Camera.main.WorldToScreenPoint(transform.position));
                    GenerateAlarm();
                }
                else
                {
                    TipPop.GenerateTip("Not enough money", 0.2f, Camera.main.WorldToScreenPoint(transform.position));
                    GenerateAlarm();
                }
                notNumber++;
                if (notNumber >=3) 
                {
                    PiggyGold.Instance.CheckBankGuide();
                }
            }
        }
        else
        {
            // Board is full, so no gold is checked and the full-board hints are offered instead.
            Plantform3D.Instance.GenerateFullAlarm();
            Plantform3D.Instance.CheckTrashGuide();
            Plantform3D.Instance.CheckAutoGuide();
        }

    }

    IEnumerator BuyCD()
    {
        buycd = false;
        yield return new WaitForSeconds(0.15f);
        buycd = true;
    }

    void GenerateFortNormal()
    {
        targetFort = fortManager.forts[tempIndex].gameObject;

        var fort =  fortGenerate.GenerateFort(targetFort);
        //生成炮台后
        var buyTimes = PlayerPrefs.GetInt("buyTimes" + tempIndex, 0);
        PlayerPrefs.SetInt("buyTimes" + tempIndex , buyTimes + 1);
        // The "downLevel" setting defaults to 1, which selects the first entry of downAddition.
        float addition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (tempIndex == 0)
        {
            // Tier 0 trace: first buy with count 0 costs 100*addition, and the label then shows
            // 107*addition.
            tempPrice = 100f * Mathf.Pow(1.07f, buyTimes);//生产前售价
            transform.Find("buy").Find("price").GetComponent<TextMesh>().text = "$" + Conversion.StringUnit(tempPrice * 1.07f * addition);//生产后售价
            curPrice = tempPrice * 1.07f * addition;
        }
        else
        {
            // Tier 1 after two buys costs 1500*1.175^2 ≈ 2070.94 times addition, and the label
            // shows about 2433.35 times addition.
            tempPrice = tempPrice * Mathf.Pow(1.175f, buyTimes);
            transform.Find("buy").Find("price").GetComponent<TextMesh>().text = "$" + Conversion.StringUnit(tempPrice * 1.175f * addition);
            curPrice = tempPrice * 1.175f * addition;
        }

        Gold.Instance.UseGold(tempPrice * addition);

        // Checking 1 before 0 advances the guide one step per buy: the first fort becomes the drag
        // start and the second the drag end, which starts the merge guide.
        if (PlayerPrefs.GetInt("BuyGuide", 0) == 1)
        {
            PlayerPrefs.SetInt("BuyGuide", 2);
            GuideManager.Instance.dragEnd = fort.transform;
            GuideManager.Instance.StopBuyGuide();
            GuideManager.Instance.MergeGuide();
        }
        if (PlayerPrefs.GetInt("BuyGuide", 0) == 0)
        {
            PlayerPrefs.SetInt("BuyGuide", 1);
            GuideManager.Instance.dragStart = fort.transform;
        }
    }
    void GenerateFort()
    {
        // Uses the fort two tiers above the quick-buy tier, with that tier's own purchase counter.
        targetFort = fortManager.forts[tempIndex + 2].gameObject;

        var fort = fortGenerate.GenerateFort(targetFort);
        //生成炮台后
        var buyTimes = PlayerPrefs.GetInt("buyTimes" + (tempIndex + 2), 0);
        PlayerPrefs.SetInt("buyTimes" + (tempIndex + 2), buyTimes + 1);
        float addition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (tempIndex + 2 == 0)
        {
            tempPrice = 100f * Mathf.Pow(1.07f, buyTimes);//生产前售价
        }
        else
        {
            // Grows the quick tier's base price by the higher tier's purchase count.
            tempPrice = tempPrice * Mathf.Pow(1.175f, buyTimes);
        }

        Gold.Instance.UseGold(tempPrice * addition);
        // The button goes on with its own level's next price, not the offered fort's.
        UpdateBuyBtn();
    }
    public void OnShopBtn()
    {
        // Raises popCount here; OnShopBackBtn lowers it again.
        shop.SetActive(true);
        ShopManager.Instance.UpdateShop();
        Gold.Instance.popCount++;
        ShopManager.Instance.commonStar.SetActive(true);
        if(PlayerPrefs.GetString("ABTEST", "A") == "B")
        {
            TTADManager.Instance.ShowCross(TTADType.Free, TTADPos.C);
        }
    }
    public void OnSpeedBtn()//暂停游戏
    {
        speedUpPop.SetActive(true);
        // Freezes scaled time until the pop is closed elsewhere.
        Time.timeScale = 0;
    }

    public void OnShopBackBtn()
    {
        // The guard keeps a second back tap from lowering popCount twice or re-running the
        // refresh.
        if (shop.activeSelf)
        {
            shop.SetActive(false);
            UpdateBuyBtn();
            UpdateFort();
            Gold.Instance.popCount--;
            ShopManager.Instance.commonStar.SetActive(false);
            if (PlayerPrefs.GetString("ABTEST", "A") == "B")
            {
                TTADManager.Instance.CloseCross();
            }
        }
    }

    IEnumerator SpeedNormal()
    {
        yield return new WaitForSeconds(150f);
        speed = 1f;
        speedUp = false;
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

    //购买按钮过暗
    void CloseBtn()
    {
        // Turning off the collider makes taps ignored, and the sprite, text and mesh are dimmed;
        // ShowBtn restores them.
        transform.Find("buy").GetComponent<BoxCollider>().enabled = false;
        var color = transform.Find("buy").GetComponent<SpriteRenderer>().color;
        transform.Find("buy").GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.4f);
        transform.Find("buy").Find("price").GetComponent<TextMesh>().color = new Color(1, 1, 1, 0.4f);
        transform.Find("buy").Find("btn").GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 20f / 255f);
    }

    void ShowBtn()
    {
        transform.Find("buy").GetComponent<BoxCollider>().enabled = true;
        var color = transform.Find("buy").GetComponent<SpriteRenderer>().color;
        transform.Find("buy").GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 1f);
        transform.Find("buy").Find("price").GetComponent<TextMesh>().color = new Color(1, 1, 1, 1);
        transform.Find("buy").Find("btn").GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 80f / 255f);

    }
    //获得最大的炮台等级,更新购买按钮中的炮台
    public void UpdateBuyBtn()
    {
        // Uses the same tier mapping and base prices as OnBuyBtn, so the label matches what a buy
        // is checked against; tier 2 starts at 1500*3.1 = 4650.
        int quickIndex = GetQuickIndex();
        float price = 0;

        if (quickIndex == 0)
        {
            price = 100f;
        }
        else
        {
            price = 1500f * Mathf.Pow(3.1f, quickIndex - 1);
        }

        // This local holds the purchase count and hides the field of the same name.
        int tempIndex = PlayerPrefs.GetInt("buyTimes" + quickIndex, 0);
        float addition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
        if (quickIndex == 0)
        {
            price = 100f * Mathf.Pow(1.07f, tempIndex)*addition;//生产前售价
        }
        else
        {
            price = price * Mathf.Pow(1.175f, tempIndex)*addition;
        }
        curPrice = price;
        transform.Find("buy").Find("price").GetComponent<TextMesh>().text = "$" + Conversion.StringUnit(curPrice);
    }

    //更新炮台样式
    public void UpdateFort()
    {
        int quickIndex = GetQuickIndex();
        var tankTrans = transform.Find("tank");
        // Destroy takes effect at the end of the frame, so childCount stays steady while the loop
        // runs.
        if (tankTrans.childCount > 0)
        {
            for (int i = 0; i < tankTrans.childCount; i++)
            {
                Destroy(tankTrans.GetChild(i).gameObject);
            }
        }
        // Replaces the preview with the model for the current tier.
        Instantiate(ShopManager.Instance.fortModel[quickIndex], tankTrans);
    }

    void CheckBuyBtn(float curPrice)
    {
        // Uses Conversion.FloatCompare rather than the strict check in OnBuyBtn.
        if (Conversion.FloatCompare( float.Parse(PlayerPrefs.GetString("Gold", "1000")) ,curPrice))
        {
            ShowBtn();
        }
        else
        {
            CloseBtn();
        }
    }


    public void GenerateAlarm()
    {
        var alarm = Instantiate(buyAlarm, transform.Find("buy"));
        var trans = alarm.transform;
        var mat = trans.GetComponent<MeshRenderer>().material;
        // Fades to 0.49 in 0.2 s, back to 0 in 0.2 s, then destroys the copy; SetUpdate(true)
        // keeps the flash running while timeScale is 0.
        mat.DOFade(0.49f, 0.2f).OnComplete(() =>
        {
            mat.DOFade(0f, 0.2f).OnComplete(() =>
            {
                Destroy(alarm);
            }).SetUpdate(true);
        }).SetUpdate(true);
    }

    /// <summary>
    /// Shares the tier mapping written out inline in OnBuyBtn, so the two must be changed together.
    /// </summary>
    int GetQuickIndex()
    {
        var maxLv = PlayerPrefs.GetInt("maxFortLv", 1);
        int quickIndex = 0;//快速购买的炮台
        if (maxLv <= 5)
        {
            quickIndex = 0;
        }
        else if (maxLv <= 9)
        {
            quickIndex = 1;
        }
        else if (maxLv <= 12)
        {
            quickIndex = 2;
        }
        else
        {
            quickIndex = maxLv - 9;
        }
        return quickIndex;
    }
}
