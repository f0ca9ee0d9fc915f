using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Pop-up menu that pauses play and shows power, best tower model and the discount and attack
/// bonuses.
/// </summary>
public class Menu3D : MonoBehaviour
{

    public GameObject menu;
    public GameObject chinese;
    public GameObject english;
    public GameObject tip;
    public Transform fortParent;
    public Text atk;
    public Text sale;
    public Light sceneLight;

    private bool menuShowing = false;
    private Text curPower;

    private static Menu3D instance;
    public static Menu3D Instance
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
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            chinese.SetActive(true);
            english.SetActive(false);
            curPower = chinese.transform.Find("curPowerC").Find("Text").GetComponent<Text>();
        }
        else
        {
            chinese.SetActive(false);
            english.SetActive(true);
            curPower = english.transform.Find("curPowerE").Find("Text").GetComponent<Text>();
        }
    }

    public void OpenMenu()
    {
        // Guards against a second open stacking another popCount increment and tween.
        if (menuShowing) return;
        if (GuideManager.Instance.rankupGuiding)
        {
            GuideManager.Instance.StopHomeGuide();
            GuideManager.Instance.RankGuide();
        }
        // The menu step hands over to the step inside the menu it leads to.
        if (GuideManager.Instance.menuGuiding)
        {
            GuideManager.Instance.StopMenuGuide();
            if (GuideManager.Instance.turntableGuiding) GuideManager.Instance.TurntableGuide();
            if (GuideManager.Instance.bankGuiding) GuideManager.Instance.BankGuide();
        }
        menuShowing = true;
        // SetUpdate(true) runs the tween on unscaled time, so it still plays after timeScale is
        // set to 0 below.
        menu.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        Gold.Instance.popCount++;
        UpdatePower();
        AudioManager.Instance.PlayAudio("menu");
        FortGenerate3D.Instance.ResetDragFort();
        UpdateFort();
        UpdateEquipment();
        // Pausing comes after the open tween is started; the tween ignores timeScale so it still
        // finishes.
        Time.timeScale = 0;
        sceneLight.DOShadowStrength(0f,0.2f).SetUpdate(true);
    }

    public void CloseMenu()
    {
        // The guides and popups call it to be sure the menu is shut: a closed menu has nothing to
        // give back (popCount, time scale).
        if (!menuShowing) return;
        // State is reset only in OnComplete, so a second OpenMenu during the close tween is still
        // rejected. A second close in that time replaces the first close tween, so popCount is
        // given back once.
        menu.transform.DOKill();
        menu.transform.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            Gold.Instance.popCount--;
            menuShowing = false;
            // This tween has no SetUpdate(true), but timeScale is already 1 here so it runs
            // normally.
            Time.timeScale = 1;
            sceneLight.DOShadowStrength(1f, 0.5f);
        });
    }

    private void UpdatePower()
    {
        float currentPower = Progress.Instance.GetCurPower();
        curPower.text = Conversion.StringUnit(currentPower);
    }
    private void UpdateFort()
    {
        for (int i = 0; i < fortParent.childCount; i++)
        {
            Destroy(fortParent.GetChild(i).gameObject);
        }
        // maxFortLv is 1-based, so fortModel needs at least maxFortLv entries.
        int index = PlayerPrefs.GetInt("maxFortLv", 1);
        Instantiate(ShopManager.Instance.fortModel[index-1], fortParent);
    }
    public void UpdateEquipment()
    {

        // downAddition holds a price multiplier; for example 0.9 gives 10.0% on top of the rank
        // discount.
        float saleVal = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0f) + ((1f - ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1]) * 100f);
        // upAddition and pointAdd are multipliers; for example 1.25 and 1.1 add 25% and 10% to the
        // rank bonus.
        float atkVal = PlayerPrefs.GetFloat("rankAddition_ATK", 0f) + ((ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1] - 1f) * 100f) +( (PlayerPrefs.GetFloat("pointAdd", 1f) - 1f ) * 100f);
        sale.text = (saleVal).ToString("#0.0") + "%";
        atk.text = (atkVal).ToString("#0.0") + "%";
    }
}
