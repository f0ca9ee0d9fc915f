using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The buttons of the buy offer, the fort shop, speed-up, auto-merge and the star shop (jobs 2, 4,
/// 5, 6, 22); the shop rows and the merge popup are wired on their prefabs in Idle3D.
/// </summary>
public static partial class Scenes
{
    static partial void WireShops(Transform canvas)
    {
        ShootShop3D shootShop = GameObject.Find("ShootShop3D").GetComponent<ShootShop3D>();

        // The fort shop: its two tabs on their backgrounds, and the way back
        ShopChange change = shootShop.shop.GetComponent<ShopChange>();
        Wire(change.fortBtnBG.gameObject.AddComponent<Button>(), change.OnFortBtn);
        Wire(change.otherBtnBg.gameObject.AddComponent<Button>(), change.OnOtherBtn);
        Btn("backBtn", change.transform, 300, 600, shootShop.OnShopBackBtn);

        // The level-up offer: the level the button passes is not read.
        FortLevelUp levelUp = canvas.GetComponentInChildren<FortLevelUp>(true);
        levelUp.adBtn.onClick.AddListener(() => levelUp.OnAdBtn(0));
        Btn("closeBtn", levelUp.fortLevelUpPop.transform, 0, -300, levelUp.ClosePop);

        SpeedUpPop speedUp = canvas.GetComponentInChildren<SpeedUpPop>(true);
        Wire(speedUp.adbtn, speedUp.OnAdBtn);
        Wire(speedUp.starbtn, speedUp.OnStarBtn);
        Wire(speedUp.freeBtn.AddComponent<Button>(), speedUp.OnFreeBtn);
        Wire(speedUp._back.gameObject.AddComponent<Button>(), speedUp.OnBackBtn);

        AutoMergePop autoMerge = canvas.GetComponentInChildren<AutoMergePop>(true);
        Wire(autoMerge.adBtn, autoMerge.OnAdBtn);
        Wire(autoMerge.starBtn, autoMerge.OnStarBtn);
        Wire(autoMerge.freeBtn.AddComponent<Button>(), autoMerge.OnFreeBtn);
        Btn("closeBtn", autoMerge.autoMergePop.transform, 300, 400, autoMerge.OnCloseBtn);

        StarShopBtn starShopBtn = canvas.GetComponentInChildren<StarShopBtn>(true);
        Wire(starShopBtn.gameObject.AddComponent<Button>(), starShopBtn.OpenStarShop);
        StarGetNew starGetNew = canvas.GetComponentInChildren<StarGetNew>(true);
        Wire(starGetNew.gameObject.AddComponent<Button>(), starGetNew.OpenStarNew);
        StarShop starShop = canvas.GetComponentInChildren<StarShop>(true);
        Btn("backBtn", starShop.transform, 0, -500, starShop.OnBackBtn);
    }
}

/// <summary>
/// Names each copy of a fort shop row ("Lv" and its level) or card ("sale" or "atk" and its level,
/// as ShopChange adds them in turn) after its place in the list, so a typed path tells the copies
/// apart where a player tells them by their place on the screen.
/// </summary>
public class ListName : MonoBehaviour
{
    void Awake()
    {
        int i = 0;
        while (transform.parent.GetChild(i) != transform)
        {
            i++;
        }
        name = GetComponent<FortPurchase>() != null ? "Lv" + (i + 1) : (i % 2 == 0 ? "sale" : "atk") + (i / 2 + 1);
    }
}
