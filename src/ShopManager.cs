/*
 * Builds and refreshes the fort shop list. Awake fills the price, stat, name and star tables
 * through StartInit. InitShopAll then creates one row per fort sprite under fortParent and caches
 * each row's parts. After that, UpdateShop reuses those rows, and before InitShopAll has run it
 * does nothing. Each row is put into one of five button modes by InitShop, using the highest fort
 * level and the free-buy flags kept in PlayerPrefs. Gold prices grow from the stored per-index
 * purchase counts, and CheckBtn enables each gold button only when the stored gold covers its
 * price.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so the last ShopManager to wake is the one Instance returns.
    /// </summary>
    private static ShopManager instance;

    public static ShopManager Instance
    {
        get { return instance; }
    }

    public GameObject fort;

    public Transform fortParent;
    /// <summary>
    /// Cleared by BuyCD for 0.2 seconds, then set again.
    /// </summary>
    [HideInInspector]public bool buycd=true;
    private int fortNumber;
    /// <summary>
    /// Gold price tables with fortNumber + 1 entries, where a fort of level L uses index L - 1, as
    /// CheckBtn does.
    /// </summary>
    [HideInInspector] public float[] fortInitPrice;
    [HideInInspector] public float[] fortCurPrice;
    /// <summary>
    /// Star price by zero-based row index, shown on star-buy buttons.
    /// </summary>
    [HideInInspector]
    public int[] fortStarPrice;
    [HideInInspector] public string[] fortName;
    public Sprite[] fortSprite;
    public GameObject[] fortModel;
    public Sprite normalNameBG;
    public Sprite unlockNameBG;

    //fort's attribute
    [HideInInspector] public float[] fortRate;
    [HideInInspector] public float[] fortAtk;
    //gold buy
    [HideInInspector] public List<Transform> goldFortBtn;

    //star buy
    [HideInInspector] public List<Transform> starFortBtn;

    //box level
    [HideInInspector] public int[] boxLv;

    /// <summary>
    /// Star cost by zero-based index, read through GetStarPrice.
    /// </summary>
    [HideInInspector] public int[] starConsume;

    //up or down
    [HideInInspector] public float[] downAddition;
    /// <summary>
    /// downAddition scales every gold price except index 0, indexed by downLevel - 1. upAddition is
    /// filled here but read nowhere in this class.
    /// </summary>
    [HideInInspector] public float[] upAddition;

    /// <summary>
    /// Text that replaces the fort name on type-5 rows, so it must be set before any such row is
    /// built.
    /// </summary>
    private string unlockName;

    //UI 
    GameObject[] buttonGOS;
    /// <summary>
    /// Per-row caches filled by AddFort at the row's index, and later reused by UpdateFort instead
    /// of searching the row again.
    /// </summary>
    GameObject[] lockBtnGOS;
    GameObject[] starBtnGOS;
    GameObject[] adBtnGOS;
    Text[] buttonPriceText;
    Image[] spriteImageTemp;
    Text[] fortNameTemp;
    GameObject[]  rateSlider;
    GameObject[] atkSlider;
    Image[] fortBackground;
    Text[] rateText;
    Text[] atkText ;
    Text[] levelText;
    public Sprite lockFortBg;
    public Sprite unlockFortBg;
    public GameObject commonStar;
    /// <summary>
    /// Lets UpdateShop run only after InitShopAll has built the rows and filled the caches.
    /// </summary>
    bool finishInit=false;
    private void Awake()
    {
        instance = this;
        // StartInit runs before unlockName is chosen. This order is fine because the only
        // row-building code is reached from InitShopAll and the 30-second timer.
        StartInit();
        if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            unlockName = "未解锁";
        }
        else
        {
            unlockName = "UNLOCK";
        }
    }

    /// <summary>
    /// The order matters here. downAddition must exist and fortNumber must be set before the price
    /// tables are built, and the base prices must exist before InitFortPrice multiplies them.
    /// </summary>
    private void StartInit()
    {   
        InitAddition();
        fortNumber = fortSprite.Length;

        InitFortBasePrice();

        InitFortPrice();
        InitFortStarPrice();

        InitFortRateAtk();

        InitFortName();
        InitBoxLevel();
        // Starts the 30-second free-buy timer once for each Awake.
        FreeBuyTime();
        InitStarConsume();
    }

    public void InitShopAll()
    {
        // There is one row for each sprite, so fortName, fortRate, fortAtk and fortStarPrice need
        // at least this many entries.
        fortNumber = fortSprite.Length;
        goldFortBtn=new List<Transform>();
        starFortBtn= new List<Transform>();
        // Prices are computed again so that the gold buttons built below show the current purchase
        // counts.
        InitFortPrice();



        buttonGOS = new GameObject[fortNumber];
        adBtnGOS = new GameObject[fortNumber];
        lockBtnGOS = new GameObject[fortNumber];
        starBtnGOS = new GameObject[fortNumber];
        buttonPriceText = new Text[fortNumber];
        buttonPriceText = new Text[fortNumber];
        spriteImageTemp = new Image[fortNumber];
        fortNameTemp = new Text[fortNumber];
        rateSlider = new GameObject[fortNumber];
        atkSlider = new GameObject[fortNumber];
        fortBackground = new Image[fortNumber];
        rateText = new Text[fortNumber];
        atkText = new Text[fortNumber];
        levelText = new Text[fortNumber];
        // The true argument makes InitShop instantiate new rows rather than update cached ones.
        InitShop(true);
        finishInit = true;


    }

    public void UpdateShop()
    {
        if(!finishInit)
        {
            return;
        }
        // New lists are needed because UpdateFort adds each gold and star button again, and
        // keeping the old lists would give duplicates.
        goldFortBtn = new List<Transform>();
        starFortBtn = new List<Transform>();
        InitFortPrice();
        InitShop(false);
        // Checks every gold button against the stored gold again, after the price changes above.
        CheckBtn();
    }

    private void InitShop(bool first)
    {
        // The mode of each row depends on this level. Levels run from 1, and row i shows level i +
        // 1.
        int num = PlayerPrefs.GetInt("maxFortLv", 1);
        int isFree = PlayerPrefs.GetInt("FreeBuy", 0);
        int isRandomFree = PlayerPrefs.GetInt("FreeBuyRandom", 0);
        int freeBuyRandIndex;
        int freeBuyRandIndexTemp = PlayerPrefs.GetInt("FreeBuyRandomIndex", 0);
        // A stored value of 0 means no random index has been saved yet. Random.Range with int
        // bounds returns 4, 5 or 6, and until one is saved, every call rolls again.
        if (freeBuyRandIndexTemp == 0)
        {
            freeBuyRandIndex = UnityEngine.Random.Range(4, 7);
        }
        else
        {
            freeBuyRandIndex = freeBuyRandIndexTemp;
        }
        //星买
        if (num >= 6)
        {
            for (int i = 0; i < fortNumber; i++)
            {
                // Example with num 10 and random index 5: levels 9 and 10 get type 1, levels 7 and
                // 8 get star buy, and level 6 gets ad buy when FreeBuy is 1. Level 5 gets ad buy
                // when the random flag is on and FreeBuy is not 1. Levels 1 to 4 get gold buy, and
                // levels 11 and up are locked.
                if (i + 1 <= num)
                {
                    if (i + 1 > num - 2)
                    {
                        if (first)
                        {
                            AddFort(1, i);
                        }
                        else
                        {
                            UpdateFort(1, i);
                        }
                    }
                    else if (i + 1 > num - 4)
                    {
                        // star buy
                        if (first)
                        {
                            AddFort(2, i);
                        }
                        else
                        {
                            UpdateFort(2, i);
                        }
                    }
                    else if (i + 1 == num - 4 && isFree == 1)
                    {
                        // ad buy
                        if (first)
                        {
                            AddFort(4, i);
                        }
                        else
                        {
                            UpdateFort(4, i);
                        }
                    }
                    else if (i + 1 == num - freeBuyRandIndex && isRandomFree == 1 && isFree != 1)
                    {
                        // ad buy
                        if (first)
                        {
                            AddFort(4, i);
                        }
                        else
                        {
                            UpdateFort(4, i);
                        }
                        // The chosen index is saved so that later refreshes put the ad row on the
                        // same level.
                        PlayerPrefs.SetInt("FreeBuyRandomIndex", freeBuyRandIndex);
                    }
                    else
                    {
                        // gold buy
                        if (first)
                        {
                            AddFort(3, i);
                        }
                        else
                        {
                            UpdateFort(3, i);
                        }
                    }
                }
                else
                {
                    //lock fort
                    if (first)
                    {
                        AddFort(5, i);
                    }
                    else
                    {
                        UpdateFort(5, i);
                    }
                }
            }
        }
        else
        //金币买
        {
            // Below level 6 the layout is fixed: level 1 is gold, levels 2 and 3 are star, and
            // levels from 4 up show type 1 up to num and are locked after it.
            if (first)
            {
                AddFort(3, 0);
                AddFort(2, 1);
                AddFort(2, 2);
            }
            else
            {
                UpdateFort(3, 0);
                UpdateFort(2, 1);
                UpdateFort(2, 2);
            }


            for (int i = 3; i < fortNumber; i++)
            {
                if (i + 1 <= num)
                {
                    // unlocked level
                    if (first)
                    {
                        AddFort(1, i);
                    }
                    else
                    {
                        UpdateFort(1, i);
                    }


                }
                else
                {
                    //lock fort
                    if (first)
                    {
                        AddFort(5, i);
                    }
                    else
                    {
                        UpdateFort(5, i);
                    }

                }
            }



        }
    }

    /// <summary>
    /// Type is 1 for lock button only, 2 for star buy, 3 for gold buy, 4 for ad buy and 5 for a
    /// locked row.
    /// </summary>
    private void AddFort(int type, int index)
    {

        // Gold is stored as a string and parsed, and a missing key counts as 1000.
        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        int star = PlayerPrefs.GetInt("star", 0);

        GameObject goTemp = Instantiate(fort, fortParent);
        Transform trans = goTemp.transform;
        // CheckBtn later reads this level from the row to find the gold button's price index.
        trans.GetComponent<FortPurchase>().FortLevel = index + 1 ;
        spriteImageTemp[index] = trans.Find("sprite").GetComponent<Image>();
        spriteImageTemp[index].sprite = fortSprite[index];
        
        fortNameTemp[index] = trans.Find("name").GetComponent<Text>();
        fortNameTemp[index].text = fortName[index];

        rateSlider[index] = trans.Find("rate").Find("Fill Area").gameObject;
        // Each slider's maximum is the last table entry (70 for rate, 100 for attack), so bars are
        // measured against the final fort.
        trans.Find("rate").GetComponent<Slider>().maxValue = fortRate[fortRate.Length-1];
        trans.Find("rate").GetComponent<Slider>().value = fortRate[index];

        atkSlider[index] = trans.Find("atk").Find("Fill Area").gameObject;
        trans.Find("atk").GetComponent<Slider>().maxValue = fortAtk[fortAtk.Length - 1];
        trans.Find("atk").GetComponent<Slider>().value = fortAtk[index];

        buttonGOS[index] = trans.Find("button").gameObject;
        adBtnGOS[index] = trans.Find("AdBtn").gameObject;
        lockBtnGOS[index] = trans.Find("lockBtn").gameObject;
        starBtnGOS[index] = trans.Find("StarBtn").gameObject;
        buttonPriceText[index] = trans.Find("button").Find("price").GetComponent<Text>();


        fortBackground[index]=trans.Find("bg2").GetComponent<Image>();
        rateText[index] = trans.Find("RATE").GetComponent<Text>();
        atkText[index] = trans.Find("ATK").GetComponent<Text>();
        levelText[index]= trans.Find("level").GetComponent<Text>();
        trans.Find("level").GetComponent<Text>().text = "Lv."+(index+1).ToString();


        // Defaults for every type. Type 5 below replaces the background and lowers the text alpha
        // from 0.9 to 0.7.
        fortBackground[index].sprite = lockFortBg;
        rateText[index].color = new Color(1,1,1,0.9f);
        atkText[index].color = new Color(1, 1, 1, 0.9f);
        levelText[index].color = new Color(1, 1, 1, 0.9f);
        fortNameTemp[index].color =  new Color(1, 1, 1, 0.9f) ;

         
        if (type == 1)
        {
            // unlocked level
            buttonGOS[index].SetActive(false);
            lockBtnGOS[index].SetActive(true);
            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);

        }
        else if (type == 2)
        {
            // star buy
            buttonGOS[index].SetActive(false);
            starBtnGOS[index].SetActive(true);
            lockBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);

            // Star-buy buttons are collected so that code outside this method can reach them
            // through starFortBtn.
            starBtnGOS[index].transform.Find("price").GetComponent<Text>().text =  fortStarPrice[index].ToString();
            starFortBtn.Add(trans.Find("StarBtn"));

        }
        else if (type == 3)
        {
            // gold buy
            buttonGOS[index].SetActive(true);
            lockBtnGOS[index].SetActive(false);
            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);
            buttonPriceText[index].text = Conversion.StringUnit(fortCurPrice[index]);
            // When Conversion.FloatCompare returns false, the button stays visible but cannot be
            // pressed.
            if (!Conversion.FloatCompare(gold, fortCurPrice[index]))
            {
                CloseBtn(buttonGOS[index].transform);
            }
            // Every gold button goes into the list, enabled or not, so that CheckBtn can enable it
            // later.
            goldFortBtn.Add(buttonGOS[index].transform);


        }
        else if (type == 4)
        {
            // ad buy
            buttonGOS[index].SetActive(false);
            lockBtnGOS[index].SetActive(false);
            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(true);
        }
        else if (type == 5)
        {
            // A locked row hides its picture, name and stat bars and shows unlockName instead.
            spriteImageTemp[index].gameObject.SetActive(false);
            fortNameTemp[index].text = unlockName;
            buttonGOS[index].SetActive(false);
            lockBtnGOS[index].SetActive(true);
            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);
            rateSlider[index].SetActive(false);
            atkSlider[index].SetActive(false);
            fortBackground[index].sprite = unlockFortBg;
            rateText[index].color =  new Color(1, 1, 1, 0.7f);
            atkText[index].color = new Color(1, 1, 1, 0.7f);
            levelText[index].color = new Color(1, 1, 1, 0.7f);
            fortNameTemp[index].color =new Color(1, 1, 1, 0.7f);
        }

    }

    /// <summary>
    /// Same as AddFort, but it reuses the existing row. It turns the sprite and the slider fills
    /// back on because an earlier type-5 pass may have hidden them.
    /// </summary>
    private void UpdateFort(int type, int index)
    {

        float gold = float.Parse(PlayerPrefs.GetString("Gold", "1000"));
        int star = PlayerPrefs.GetInt("star", 0);

        spriteImageTemp[index].gameObject.SetActive(true);
        spriteImageTemp[index].sprite = fortSprite[index];
        rateSlider[index].SetActive(true);
        atkSlider[index].SetActive(true);

        // The real name is restored because a type-5 pass may have replaced it with unlockName.
        fortNameTemp[index].text = fortName[index];


        // Background and alpha are reset to the defaults first, so that a row leaving type 5 does
        // not keep the dim look.
        fortBackground[index].sprite = lockFortBg;
        rateText[index].color = new Color(1, 1, 1, 0.9f);
        atkText[index].color = new Color(1, 1, 1, 0.9f);
        levelText[index].color = new Color(1, 1, 1, 0.9f);
        fortNameTemp[index].color = new Color(1, 1, 1, 0.9f);

        if (type == 1)
        {
            //LOCK
            buttonGOS[index].SetActive(false); 
            lockBtnGOS[index].SetActive(true);
            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);

        }
        else if (type == 2)
        {
            buttonGOS[index].SetActive(false);
            starBtnGOS[index].SetActive(true);
            lockBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);

            starBtnGOS[index].transform.Find("price").GetComponent<Text>().text = fortStarPrice[index].ToString();
            // Uses the cached StarBtn transform, which is the same object that AddFort adds by
            // name.
            starFortBtn.Add(starBtnGOS[index].transform);

        }
        else if (type == 3)
        {
            // gold buy
            buttonGOS[index].SetActive(true);
            lockBtnGOS[index].SetActive(false);
            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);
            buttonPriceText[index].text = Conversion.StringUnit(fortCurPrice[index]);
            if (!Conversion.FloatCompare(gold, fortCurPrice[index]))
            {
                CloseBtn(buttonGOS[index].transform);
            }

            // Added again each refresh, which is why UpdateShop starts with an empty list.
            goldFortBtn.Add(buttonGOS[index].transform);

        }
        else if (type == 4)
        {
            // ad buy
            buttonGOS[index].SetActive(false);
            lockBtnGOS[index].SetActive(false);
            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(true);
        }
        else if (type == 5)
        {
            spriteImageTemp[index].gameObject.SetActive(false);
            fortNameTemp[index].text = unlockName;
            buttonGOS[index].SetActive(false);

            lockBtnGOS[index].SetActive(true);

            starBtnGOS[index].SetActive(false);
            adBtnGOS[index].SetActive(false);
            // The slider fills are hidden here until the row is reached.
            rateSlider[index].SetActive(false);
            atkSlider[index].SetActive(false);
            fortBackground[index].sprite = unlockFortBg;
            rateText[index].color = new Color(1, 1, 1, 0.7f);
            atkText[index].color = new Color(1, 1, 1, 0.7f);
            levelText[index].color = new Color(1, 1, 1, 0.7f);
            fortNameTemp[index].color = new Color(1, 1, 1, 0.7f);
        }

    }

    private void InitFortBasePrice()
    {
        // One more entry than there are forts. Index 0 is 100 and index i is 1500 × 3.1^(i - 1),
        // giving 1500, 4650 and 14415 for indexes 1 to 3.
        fortInitPrice = new float[fortNumber + 1];
        //fort2 start price
        fortInitPrice[0] = 100f;
        //fort3  fort4 ...  start price
        for (int i = 1; i <= fortNumber; i++)
        {
            fortInitPrice[i] = (1500f * Mathf.Pow(3.1f, i - 1));

        }
    }

    private void InitFortPrice()
    {
        int[] buyTimes = new int[fortNumber + 1];
        for (int i = 0; i <= fortNumber; i++)
        {
            // Purchase counts are stored per price index under keys "buyTimes0", "buyTimes1" and
            // so on, and a missing key counts as 0.
            buyTimes[i] = PlayerPrefs.GetInt("buyTimes" + i, 0);
        }
        //fort2
        fortCurPrice = new float[fortNumber + 1];
        // Index 0 grows by 7% for each purchase and is not scaled by downAddition.
        fortCurPrice[0] = fortInitPrice[0] * Mathf.Pow(1.07f, buyTimes[0]);

        //fort i ...
        int level = PlayerPrefs.GetInt("downLevel", 1);
        for (int i = 1; i <= fortNumber; i++)
        {
            // Example: index 1 bought twice with downLevel 3 gives 1500 × 1.175² × 0.85 ≈ 1760.3.
            fortCurPrice[i] = fortInitPrice[i] * Mathf.Pow(1.175f, buyTimes[i])*downAddition[level-1];
        }

    }

    private void InitFortStarPrice()
    {
        fortStarPrice = new int[] { 1,
            2,2,3,3,
            4,4,5,5,
            6,6,8,
            10,15,20,30,40,50,60,70,90,110,130,150,170,
            200,230,260,290,320,350,390,430,470,
            510,550,600,650,700,750,800,850,
            900,950,
            1000,1050,1100,1150,1200,
            1250};
    }

    //根据类型确定价格  gold/clicks  bullet rate damage
    private void InitFortRateAtk()
    {
        // Per-level fire rate and attack, shown as slider values. The last entry of each array
        // sets the slider maximum.
        fortRate = new float[] { 0.67f,
            1f,
            2f,2f,
            3.33f,3.33f,3.33f,3.33f,
            5f,5f,5f,5f,5f,5f,
            10,10f,2f,10f,
            10f,10f,10f,10f,10f,10f,10f,
            20f,20f,20f,30f,30f,30f,
            33f,36f,39f,42f,45f,48f,51f,54f,57f,60f,63f,66f,69f,
            52f,55f,58f,61f,64f,67f,70f };
        fortAtk = new float[] { 0.67f,
            1.1f, 2.2f, 3.2f,
            3f,4f,5f,6f,
            6f,6f,7f,8f,9f,10f,
            8f,8f,20f,15f,
            16f,17f,19f,21f,23f,
            25f,25f,29f,33f,
            30f,34f,40f,43f,46f,49f,
            52f,55f,58f,61f,64f,67f,70f,73f,76f,79f,82f,85f,88f,91f,94f,97f,100f };
    }

    private void InitFortName()
    {
        fortName = new string[] { "E1",
            "KV2",
            "T-34-1","FCM","M4A2E4",
            "T-34-3", "SU-76G", "E50M", "T-34-2G", "WZ113G", "AMX 40", "WZ132", "Sfl IVc", "Rhm-B WT", "50M", "AMX ELC", "VK430P", "VK450B", "M4A3E8", "BDR G1B", "WZ111", "FV304", "ST1",
            "FV215B", "WZ132-1","AIR-44", "RU251", "SPIC",
            "E100","T30","CXK-02","AMG-28","GTX-007","T-34-S","WZ331-A","STN3","T30-7","JBT-2","Rhm·B","Sfl IVc-A","VK410B-C",
            "VK420P-B","M4A2E4-S","M4A3E8-S","AMX ELC-2",
            "KZW-N2","FHG04","PSII-2","SSFK-1",
            "KOF-N0"};
    }

    /// <summary>
    /// Only interactable is changed, so the button stays visible.
    /// </summary>
    public void CloseBtn(Transform btn)
    {
        btn.GetComponent<Button>().interactable = false;
    }

    public void ShowBtn(Transform btn)
    {
        btn.GetComponent<Button>().interactable = true;
    }

    public void CheckBtn()
    {
        float gold = float.Parse(PlayerPrefs.GetString("Gold","1000"));
        int star = PlayerPrefs.GetInt("star", 0);
        int num = PlayerPrefs.GetInt("maxFortLv", 1);
        //检查金币按钮
        for(int i=0;i < goldFortBtn.Count;i++)
        {
            // The gold button is a direct child of the row, so its parent's FortLevel minus one
            // gives the price index.
            if(gold >= fortCurPrice[goldFortBtn[i].parent.GetComponent<FortPurchase>().FortLevel - 1])
            {
                ShowBtn(goldFortBtn[i]);
            }else
            {
                CloseBtn(goldFortBtn[i]);
            }
        }

    }

    private void InitBoxLevel()
    {
        boxLv = new int[]  {1,1,1,1,
         2,2,2,
         3,3,3,
         4,4,4,
         5,5,
         6,
         7,
         8,
         9,
        10,11,12,13,14,15,16,17,18,
        19,20,21,22,23,24,25,26,27,
        28,29,30,31,32,33,34,35,
        36,37,
        38,39,40

        };
    }

    /// <summary>
    /// Integer division raises the cost every five levels: indexes 0 to 3 cost 3, indexes 4 to 8
    /// cost 6, and index 9 costs 9.
    /// </summary>
    private void InitStarConsume()
    {
        starConsume = new int[fortSprite.Length];
        for (int i = 0; i < starConsume.Length; i++)
        {
            starConsume[i] = ((i + 1) / 5 + 1) * 3;
        }
    }

    public int GetStarPrice()
    {
        int num = PlayerPrefs.GetInt("maxFortLv", 1);
        // maxFortLv must be between 1 and the number of forts. For example, level 1 returns 3 and
        // level 5 returns 6.
        return starConsume[num - 1];
    }

    //随机免费炮台
   public void FreeBuyTime()
    {
        // Runs on the scene's first object, which stays active while this shop panel is hidden.
        InstanceCreator.Instance.StartCoroutine(FreeBuyTimeIe());
    }

    IEnumerator FreeBuyTimeIe()
    {

        // Real-time wait, so pausing through time scale does not delay it.
        yield return new WaitForSecondsRealtime(30);
        // The random ad row is offered only while the fixed free buy is off.
        if(PlayerPrefs.GetInt("FreeBuy",0)==0)
        {
            PlayerPrefs.SetInt("FreeBuyRandom", 1);
            // With no rows built the refresh is skipped, and UpdateShop also returns early before
            // InitShopAll.
            if(fortParent.childCount > 1)
            {
                UpdateShop();
            }
        }
    }

    private void InitAddition()
    {
        downAddition= new float[] {1,
                0.95f,
                0.85f,
                0.75f,
                0.65f,
                0.5f,
                0.45f,
                0.4f,
                0.35f,
                0.3f
            };

        upAddition = new float[] {1,
                1.05f,
                1.1f,
                1.2f,
                1.4f,
                1.7f,
                2.1f,
                2.6f,
                3.25f,
                6f
            };

    }
    //performanceSave
    public int GetPerfectFort()
    {
        InitFortPrice();
        int isFree = PlayerPrefs.GetInt("FreeBuy", 0);
        int maxLv= PlayerPrefs.GetInt("maxFortLv", 1);
        if (maxLv<6)
        {
            return 0;
        }
        //当前最高炮
        int boundaryIndex = maxLv - 5;
        if (isFree == 1)
        {
            boundaryIndex--;
        }
        //计算从四炮到当前炮台的优化
        float[] tempPeriodically = new float[boundaryIndex + 1];
        for (int i = 0; i < boundaryIndex + 1; i++)
        {
            // Each candidate's price is doubled once for every level it sits below the boundary.
            tempPeriodically[i] = fortCurPrice[i] * Mathf.Pow(2, boundaryIndex - i);
        }

        int resultIndex=0;
        // Only the last six indexes up to the boundary are compared. For example, maxLv 12 gives
        // boundary 7 and a window of indexes 2 to 7.
        if(boundaryIndex+1-6>0)
        {
            resultIndex=boundaryIndex + 1 - 6;
        }
        float min = tempPeriodically[resultIndex];
        for (int i = resultIndex+1; i < boundaryIndex + 1; i++)
        {
            // A strict comparison, so on a tie the lower index wins.
            if(tempPeriodically[i]<min)
            {
                min = tempPeriodically[i];
                resultIndex = i;
            }
        }

          return resultIndex ;
    }

    /// <summary>
    /// Must be started as a coroutine. WaitForSeconds uses scaled time, so a time scale of 0 keeps
    /// buycd false.
    /// </summary>
    public IEnumerator BuyCD()
    {
        buycd = false;
        yield return new WaitForSeconds(0.2f);
        buycd = true;

    }

}
