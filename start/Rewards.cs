using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The reward screens' buttons (jobs 7-13): check-in, star gift, turntable, UFO popup, big crate
/// and piggy bank; the offline popup and the check-in claim buttons are wired in Idle3D.
/// </summary>
public static partial class Scenes
{
    static partial void WireRewards(Transform canvas)
    {
        // The calendar on the screen opens the check-in any day (claims only on a new day).
        CheckIn checkIn = canvas.Find("CheckIn").GetComponent<CheckIn>();
        Btn("checkInBtn", checkIn.transform, -300, 400, checkIn.OnOpenBtn);
        checkIn.tomorrow.AddComponent<Text>().text = "TOMORROW";
        foreach (GameObject day in checkIn.gettedGOs)
        {
            day.AddComponent<Text>().text = "claimed";
        }

        // The star counter's gift button; the gift panel pays per watched ad.
        Diamond diamond = canvas.Find("Diamond").GetComponent<Diamond>();
        Btn("starGiftBtn", diamond.transform, 0, -50, diamond.OpenStarGift);
        StarGift gift = diamond.starGift.GetComponent<StarGift>();
        Wire(gift.adBtn, gift.OnAdBtn);
        Btn("closeBtn", gift.transform, 250, 250, diamond.CloseStarGift);

        // The wheel: the highlights of its six prizes (in the order GetReward lights them), four
        // backgrounds (one per upgrade level), the upgrade popup with the star button, and the
        // free spin of the guide.
        TurnTable table = canvas.Find("TurnTable").GetComponent<TurnTable>();
        Btn("turntableBtn", table.transform, -300, 300, table.OnOpenBtn);
        string[] prizes = { "stars", "crates", "5x gold", "coins (1 day)", "speed-up", "coins (4 h)" };
        table.bounds = new GameObject[prizes.Length];
        for (int i = 0; i < prizes.Length; i++)
        {
            Text prize = Add<Text>("bound" + i, table.fg);
            prize.text = prizes[i];
            table.bounds[i] = prize.gameObject;
            table.bounds[i].SetActive(false);
        }
        table.turntableBG = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            table.turntableBG[i] = UI("turntableBG" + i, table.turntable, 0, 0);
            table.turntableBG[i].SetActive(false);
        }
        foreach (Component part in new Component[] { table.starBtn, table.curText, table.nextText })
        {
            part.transform.SetParent(table.upgradePop.transform, false);
        }
        table.starText.transform.SetParent(table.starBtn.transform, false);
        Wire(table.adBtn, table.OnAdBtn);
        Wire(table.starBtn, table.OnStarBtn);
        Wire(table.backBtn, table.OnBackBtn);
        Wire(table.freeBtn.AddComponent<Button>(), table.OnFreeBtn);
        Btn("upgradeBtn", table.turntableGO.transform, 250, 300, table.OnUpgradeTurnBtn);
        Btn("backBtn", table.upgradePop.transform, 250, 250, table.OnUpgradeBackBtn);

        // The UFO popup: each panel holds its ad, star and free (guide) buttons.
        EventPop eventPop = canvas.Find("EventPop").GetComponent<EventPop>();
        EventPanel(eventPop.package, eventPop.adbtn_package, eventPop.starbtn_package, eventPop.starText1, eventPop.free_package,
            eventPop.OnAdBtn_Package, eventPop.OnStarBtn_Package, eventPop.OnFreeBtn_Package);
        EventPanel(eventPop.earnings, eventPop.adbtn_earnings, eventPop.starbtn_earnings, eventPop.starText2, eventPop.free_earning,
            eventPop.OnAdBtn_Earning, eventPop.OnStarBtn_Earning, eventPop.OnFreeBtn_Earning);
        Wire(eventPop.back.gameObject.AddComponent<Button>(), eventPop.OnBackBtn);

        // The big crate's popup: four more crates by ad, or close.
        PackageManager packages = GameObject.Find("PackageManager").GetComponent<PackageManager>();
        Wire(packages.adBtn, packages.OnSureBtn);
        Btn("closeBtn", packages.bigPop.transform, 250, 250, packages.OnCloseBtn);

        // The piggy bank: the bank on the screen opens it; claim by ad, free in the guide, back.
        PiggyGold piggy = canvas.Find("PiggyGold").GetComponent<PiggyGold>();
        Btn("piggyBtn", piggy.transform, 0, -50, piggy.OnPiggyBtn);
        Wire(piggy.claimBtn, piggy.OnClaimBtn);
        Wire(piggy.freeBtn.AddComponent<Button>(), piggy.OnFreeBtn);
        Btn("backBtn", piggy.piggyPop.transform, 250, 250, piggy.OnBackBtn);
    }

    static void EventPanel(GameObject panel, Button ad, Button star, Text price, GameObject free, UnityAction onAd, UnityAction onStar, UnityAction onFree)
    {
        ad.transform.SetParent(panel.transform, false);
        star.transform.SetParent(panel.transform, false);
        price.transform.SetParent(star.transform, false);
        free.transform.SetParent(panel.transform, false);
        Wire(ad, onAd);
        Wire(star, onStar);
        Wire(free.AddComponent<Button>(), onFree);
    }
}
