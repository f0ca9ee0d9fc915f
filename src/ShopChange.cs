/*
 * Builds a shop page of nine discount cards and nine attack cards from one prefab, and keeps each
 * card's owned, buy and locked states in step with the levels and gold saved in PlayerPrefs. Start
 * picks Chinese or English text, Init sizes the card arrays, fills the price and bonus tables and
 * instantiates the cards, and only then asks ShopManager to set up the rest of the shop. A
 * purchase spends gold, advances the saved level and calls UpdateUI, which recomputes every card
 * from the saved values.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShopChange : MonoBehaviour 
{
    public Image fortBtnBG;
    public Image otherBtnBg;
    public GameObject fortView;
    public GameObject otherView;
    public GameObject vip;
    public GameObject vipParent;
    public Sprite atkSprite;
    public Sprite saleSprite;
    public Sprite selectBtn;
    public Sprite unselectBtn;
    /// <summary>
    /// Price per level, indexed by level minus one; each table needs at least as many entries as
    /// the card count set in InitTemp.
    /// </summary>
    private float[] upPrice;
    private float[] downPrice;
    /// <summary>
    /// Bonus percentages printed on the attack and discount cards, in the same index order as the
    /// prices.
    /// </summary>
    private float[] atkAdd;
    private float[] saleAdd;
    /// <summary>
    /// True for Chinese or Simplified Chinese system languages; chooses which text group each card
    /// keeps visible.
    /// </summary>
    private bool language;
    /// <summary>
    /// Per-card objects kept at build time, indexed by level minus one, so UpdateUI can toggle them
    /// without searching the hierarchy again.
    /// </summary>
    private GameObject[] saleButton;
    private GameObject[] saleOwned;
    private GameObject[] saleUnlock;
    private GameObject[] atkButton;
    private GameObject[] atkOwned;
    private GameObject[] atkUnlock;


    void Start()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            language = true;
        else
            language = false;
        Init();
        // Runs after Init, so the cards and arrays exist before ShopManager sets up the rest of
        // the shop.
        ShopManager.Instance.InitShopAll();
    }

    public void OnFortBtn()
    {
        fortView.SetActive(true);   
        otherView.SetActive(false);
        fortBtnBG.sprite = selectBtn;
        otherBtnBg.sprite = unselectBtn;
        ShopManager.Instance.UpdateShop();
    }

    public void OnOtherBtn()
    {
        fortView.SetActive(false);   
        otherView.SetActive(true);
        fortBtnBG.sprite = unselectBtn;
        otherBtnBg.sprite = selectBtn;
        // Refreshes the cards so they match the gold and levels saved at the moment the page
        // opens.
        UpdateUI();
    }

    private void Init()
    {
        InitTemp();
        InitDownPrice();
        InitUpPrice();
        InitSaleAdd();
        InitAtkAdd();
        // Runs for levels 1 through 9, the count coming from the arrays sized in InitTemp; each
        // pass adds a discount card and then an attack card, so the two kinds alternate under
        // vipParent.
        for(int i = 1;i < (1+saleButton.Length);i++)
        {
            InitSale(i);
            InitAtk(i);
        }
    }

    private void InitTemp()
    {
        int sale = 9;
        atkButton = new GameObject[sale];
        atkOwned = new GameObject[sale];
        atkUnlock = new GameObject[sale];
        saleButton = new GameObject[sale];
        saleOwned = new GameObject[sale];
        saleUnlock = new GameObject[sale];
    }

    private void InitSale(int i)
    {
        // Gold is saved as a string and parsed here, defaulting to 1000; the discount level
        // defaults to 1, which makes level 1 the first buyable card.
        float gold = float.Parse(PlayerPrefs.GetString("Gold","1000"));
        int down = PlayerPrefs.GetInt("downLevel",1);
        GameObject temp = GameObject.Instantiate(vip,vipParent.transform);
        Transform pos = temp.transform;
        // The prefab carries both language variants of both card kinds; below, all but the one
        // matching this card's kind and language are hidden.
        pos.Find("sprite").GetComponent<Image>().sprite =saleSprite;
        pos.Find("sprite").GetComponent<Image>().SetNativeSize();
        pos.Find("sprite").Find("name").GetComponent<Text>().text = "Lv." + i;
        if(language)
        {
            pos.Find("English").gameObject.SetActive(false);
            pos.Find("English_Atk").gameObject.SetActive(false);
            pos.Find("Chinese_Atk").gameObject.SetActive(false);
            pos.Find("Chinese").Find("percent").GetComponent<Text>().text = saleAdd[i-1] + "%";
        }
        else
        {
            pos.Find("Chinese").gameObject.SetActive(false);
            pos.Find("English_Atk").gameObject.SetActive(false);
            pos.Find("Chinese_Atk").gameObject.SetActive(false);
            pos.Find("English").Find("percent").GetComponent<Text>().text = saleAdd[i-1] + "%";
        }
        saleButton[i-1] = pos.Find("button").gameObject;
        pos.Find("button").Find("price").GetComponent<Text>().text = Conversion.StringUnit(downPrice[i-1]);
        // The lambda captures this call's own parameter, so each card's button passes its own
        // level: the card for level 3 calls OnDownClick(3).
        saleButton[i-1].GetComponent<Button>().onClick.AddListener(() =>{OnDownClick(i);});
        saleOwned[i-1] = pos.Find("owned").gameObject;
        saleUnlock[i-1] = pos.Find("lockBtn").gameObject;
        // Levels below the saved level are owned, levels above it are locked, and only the level
        // equal to it shows a buy button. With downLevel 3, cards 1 and 2 show owned, card 3 is
        // buyable and cards 4 to 9 are locked.
        if(i < down)
        {
            saleOwned[i-1].SetActive(true);
            saleButton[i-1].SetActive(false);
            saleUnlock[i-1].SetActive(false);
        }
        else if(i > down)
        {
            saleOwned[i-1].SetActive(false);
            saleButton[i-1].SetActive(false);
            saleUnlock[i-1].SetActive(true);
        }
        else
        {
            saleOwned[i-1].SetActive(false);
            saleButton[i-1].SetActive(true);
            saleUnlock[i-1].SetActive(false);
            // The buy button stays visible but cannot be pressed until gold reaches the price;
            // gold equal to the price is enough.
            if(gold < downPrice[i-1])
            {
                saleButton[i-1].GetComponent<Button>().interactable = false;
            }
            else
            {
                saleButton[i-1].GetComponent<Button>().interactable = true;
            }
        }

    }

    /// <summary>
    /// Mirrors InitSale for attack cards, using upLevel, upPrice, atkAdd and the attack text
    /// groups.
    /// </summary>
    private void InitAtk(int i)
    {   
        float gold = float.Parse(PlayerPrefs.GetString("Gold","1000"));
        int up = PlayerPrefs.GetInt("upLevel",1);
        GameObject temp = GameObject.Instantiate(vip,vipParent.transform);
        Transform pos = temp.transform;
        pos.Find("sprite").GetComponent<Image>().sprite =atkSprite;
        pos.Find("sprite").GetComponent<Image>().SetNativeSize();
        pos.Find("sprite").Find("name").GetComponent<Text>().text = "Lv." + i;
        if(language)
        {
            pos.Find("English").gameObject.SetActive(false);
            pos.Find("Chinese").gameObject.SetActive(false);
            pos.Find("English_Atk").gameObject.SetActive(false);
            pos.Find("Chinese_Atk").Find("percent").GetComponent<Text>().text = atkAdd[i-1] + "%";
        }
        else
        {
            pos.Find("Chinese").gameObject.SetActive(false);
            pos.Find("English").gameObject.SetActive(false);
            pos.Find("Chinese_Atk").gameObject.SetActive(false);
            pos.Find("English_Atk").Find("percent").GetComponent<Text>().text = atkAdd[i-1] + "%";
        }
        atkButton[i-1] = pos.Find("button").gameObject;
        pos.Find("button").Find("price").GetComponent<Text>().text = Conversion.StringUnit(upPrice[i-1]);
        atkButton[i-1].GetComponent<Button>().onClick.AddListener(() =>{OnUpClick(i);});
        atkOwned[i-1] = pos.Find("owned").gameObject;
        atkUnlock[i-1] = pos.Find("lockBtn").gameObject;
        if(i < up)
        {
            atkOwned[i-1].SetActive(true);
            atkButton[i-1].SetActive(false);
            atkUnlock[i-1].SetActive(false);
        }
        else if(i > up)
        {
            atkOwned[i-1].SetActive(false);
            atkButton[i-1].SetActive(false);
            atkUnlock[i-1].SetActive(true);
        }
        else
        {
            atkOwned[i-1].SetActive(false);
            atkButton[i-1].SetActive(true);
            atkUnlock[i-1].SetActive(false);
            if(gold < upPrice[i-1])
            {
                atkButton[i-1].GetComponent<Button>().interactable = false;
            }
            else
            {
                atkButton[i-1].GetComponent<Button>().interactable = true;
            }
        }

    }

    /// <summary>
    /// Spends the clicked level's price, saves the next level as current and redraws the cards
    /// before reporting the purchase. Buying level 9 saves 10, after which every card is below the
    /// saved level and shows owned.
    /// </summary>
    private void OnUpClick(int uplevel)
    {
        Gold.Instance.UseGold(upPrice[uplevel-1]);
        PlayerPrefs.SetInt("upLevel",uplevel+1);
        UpdateUI();
        TTADManager.Instance.Get_Virtual_Items("strength_lv_"+uplevel);
        AdjustManager.Instance.AdJustEvent_AtkCard(uplevel);
        
    }

    /// <summary>
    /// Same flow as OnUpClick for the discount track, with downPrice and the downLevel key.
    /// </summary>
    private void OnDownClick(int downLevel)
    {
        Gold.Instance.UseGold(downPrice[downLevel-1]);
        PlayerPrefs.SetInt("downLevel",downLevel+1);
        UpdateUI();
        TTADManager.Instance.Get_Virtual_Items("discount_lv_"+downLevel);
        AdjustManager.Instance.AdJustEvent_SaleCard(downLevel);
    }

    /// <summary>
    /// Applies the state rules of InitSale and InitAtk to every existing card, rereading both
    /// levels and gold from PlayerPrefs rather than caching them.
    /// </summary>
    private void UpdateUI()
    {
        int up = PlayerPrefs.GetInt("upLevel",1);
        int down = PlayerPrefs.GetInt("downLevel",1);
        float gold = float.Parse(PlayerPrefs.GetString("Gold","1000"));
        for(int i = 1;i < (1+saleButton.Length);i++)
        {

            if(i < up)
            {
                atkOwned[i-1].SetActive(true);
                atkButton[i-1].SetActive(false);
                atkUnlock[i-1].SetActive(false);
            }
            else if(i > up)
            {
                atkOwned[i-1].SetActive(false);
                atkButton[i-1].SetActive(false);
                atkUnlock[i-1].SetActive(true);
            }
            else
            {
                atkOwned[i-1].SetActive(false);
                atkButton[i-1].SetActive(true);
                atkUnlock[i-1].SetActive(false);
                if(gold < upPrice[i-1])
                {
                    atkButton[i-1].GetComponent<Button>().interactable = false;
                }
                else
                {
                    atkButton[i-1].GetComponent<Button>().interactable = true;
                }
            }
            if(i < down)
            {
                saleOwned[i-1].SetActive(true);
                saleButton[i-1].SetActive(false);
                saleUnlock[i-1].SetActive(false);
            }
            else if(i > down)
            {
                saleOwned[i-1].SetActive(false);
                saleButton[i-1].SetActive(false);
                saleUnlock[i-1].SetActive(true);
            }
            else
            {
                saleOwned[i-1].SetActive(false);
                saleButton[i-1].SetActive(true);
                saleUnlock[i-1].SetActive(false);
                if(gold < downPrice[i-1])
                {
                    saleButton[i-1].GetComponent<Button>().interactable = false;
                }
                else
                {
                    saleButton[i-1].GetComponent<Button>().interactable = true;
                }
            }
        }
    }

    private void InitDownPrice()
    {
        // The upper entries lie far beyond the int range, which is why prices are kept as floats.
        downPrice = new float[]{46000,14512000,5.974431E+9f,1.7104289E+12f,4.896813E+14f,1.401916E+17f,4.013566E+19f,1.14905E+22f,3.2896327E+24f};
    }

    private void InitUpPrice()
    {
        upPrice = new float[]{46000,14512000,5.974431E+9f,1.7104289E+12f,4.896813E+14f,1.401916E+17f,4.013566E+19f,1.14905E+22f,3.2896327E+24f};
    }

    private void InitSaleAdd()
    {
        saleAdd = new float[]{5,15,25,35,50,55,60,65,70};
    }

    private void InitAtkAdd()
    {
        atkAdd = new float[]{5,10,20,40,70,110,160,225,500};
    }
}
