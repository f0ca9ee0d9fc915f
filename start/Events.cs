using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Tutorial, National Day, Halloween and cheat panel (jobs 20, 25, 26, 27), wired on the objects
/// Idle3D makes.
/// </summary>
public static partial class Scenes
{
    static partial void WireEvents(Transform canvas)
    {
        Guides(canvas.Find("GuideManager").GetComponent<GuideManager>());
        GuoQingRound(canvas.Find("GuoQing").GetComponent<GuoQing>());
        Halloween(canvas.Find("HalloweenManager").GetComponent<HalloweenManager>());

        // The hidden panel: its buttons, and the hotspots of the tap code (6, 2, 8) after a tap on CheatBtn
        Cheat cheat = canvas.Find("Cheat").GetComponent<Cheat>();
        Btn("starBtn", cheat.transform, 200, 300, cheat.GetStar);
        Btn("randBtn", cheat.transform, 200, 200, cheat.ChooseLevel);
        Btn("goldBtn", cheat.transform, 200, 100, cheat.GetGold);
        Btn("unlockShopBtn", cheat.transform, -200, 0, cheat.UnlockShop);
        Btn("unlockChallengeBtn", cheat.transform, 0, 0, cheat.UnlockChallenge);
        Btn("guoqingBtn", cheat.transform, 200, 0, cheat.ShowGuoqing);
        Btn("crossBtn", cheat.transform, -200, -100, cheat.Cross);
        Btn("resetBtn", cheat.transform, 0, -100, cheat.ResetGame);
        Btn("backBtn", cheat.transform, 200, -100, cheat.OnBackBtn);
        CheatBtn cheatBtn = canvas.Find("CheatBtn").GetComponent<CheatBtn>();
        cheatBtn.transform.localPosition = new Vector3(0, 640, 0);
        cheatBtn.gameObject.AddComponent<Image>();
        Wire(cheatBtn.gameObject.AddComponent<Button>(), cheatBtn.StartCheat);
        Btn("point1", cheatBtn.transform, -340, 0, cheatBtn.OnPoint1);
        Btn("point2", cheatBtn.transform, 340, 0, cheatBtn.OnPoint2);
        Btn("point3", cheatBtn.transform, 0, -1280, cheatBtn.OnPoint3);
    }

    /// <summary>
    /// Each step's mask opening (rect) over what the player must touch, its finger there; the
    /// drag and trash fingers move in canvas-centred coordinates, so they stay at the centre.
    /// </summary>
    static void Guides(GuideManager guide)
    {
        Place(guide.rectBuy, guide.buyFinger, At("ShootShop3D/buy"));
        Place(guide.rectMerge, guide.mergeFinger, (At("Plantform3D/Plantform0") + At("Plantform3D/Plantform1")) / 2);
        Place(guide.rectDrag, null, (At("Plantform3D/Plantform1") + At("Plantform3D/Plantform12")) / 2);
        Place(guide.rectTrash, null, At("Trash"));
        Place(guide.rectAuto, guide.autoFinger, At("ShootShop3D/Automerge_3DBtn"));
        Place(guide.rectSpeedUp, guide.speedUpFinger, At("ShootShop3D/SpeedUp_3DBtn"));
        Place(guide.rectAim, guide.aimFinger, At("Canvas/TargetingSelf"));
        Place(guide.rectUfo, guide.ufoFinger, At("pathPos/pathPos1"));
        guide.rectUfo.gameObject.SetActive(false);
        // The other parts' buttons: the menu (Menus.cs), challenge entry (Challenge3D.cs), wheel and
        // piggy bank (Rewards.cs), battle invitation (Battle.cs)
        Place(guide.rectMenu, guide.menuFinger, At("Canvas/menuBtn"));
        Place(guide.rectHome, guide.homeFinger, At("Canvas/menuBtn"));
        Place(guide.rectRank, guide.rankFinger, At("Canvas/Progress/nextLeague"));
        Place(guide.rectChallenge, guide.ChallengeFinger, At("Canvas/ChallengePop/btn"));
        Place(guide.rectTurntable, guide.turntableFinger, At("Canvas/TurnTable/turntableBtn"));
        Place(guide.rectBank, guide.bankFinger, At("Canvas/PiggyGold/piggyBtn"));
        Place(guide.rectBattle, guide.battleFinger, At("Canvas/Gauntlet/gauntletBtn"));
        foreach (GameObject finger in new[] { guide.buyFinger, guide.mergeFinger, guide.dragFinger, guide.trashFinger, guide.autoFinger, guide.aimFinger, guide.speedUpFinger, guide.ufoFinger, guide.menuFinger, guide.ChallengeFinger, guide.turntableFinger, guide.homeFinger, guide.rankFinger, guide.bankFinger, guide.battleFinger })
        {
            finger.AddComponent<Text>().text = "☝";
        }
        // The mask shows no text of its own; an empty one lists it while it is on.
        guide.guideMask.AddComponent<Text>();
        // The buy finger taps down onto the button.
        BuyFinger buy = guide.buyFinger.GetComponentInChildren<BuyFinger>(true);
        buy.start = UI("from", guide.buyFinger.transform, 40, -80).transform;
        buy.end = guide.buyFinger.transform;
    }

    static Vector3 At(string path)
    {
        return Commands.ScreenPoint(Commands.Find(path));
    }

    static void Place(RectTransform rect, GameObject finger, Vector3 point)
    {
        rect.position = point;
        rect.sizeDelta = new Vector2(150, 150);
        if (finger != null)
        {
            finger.transform.position = point;
        }
    }

    /// <summary>
    /// The HUD entry starts the round; two waves of one-hit bricks in front of the forts; the
    /// result popup closes with its button.
    /// </summary>
    static void GuoQingRound(GuoQing guoQing)
    {
        BrickGenerate bricks = GameObject.Find("BrickGenerate").GetComponent<BrickGenerate>();
        guoQing.guoqing.transform.localPosition = new Vector3(-300, 300, 0);
        guoQing.guoqing.AddComponent<Image>();
        Wire(guoQing.guoqing.AddComponent<Button>(), bricks.GenerateQingzhuBrick);
        // The star count shows during the round only.
        guoQing.starNumber.transform.localPosition = new Vector3(0, 380, 0);
        guoQing.starNumber.gameObject.SetActive(false);
        Btn("closeBtn", guoQing.pop.transform, 0, -300, guoQing.ClosePop);
        bricks.qingzhu = Wave("Qingzhu");
        bricks.kuaile = Wave("Kuaile");
    }

    /// <summary>
    /// Rows straight ahead, each one brick from wall to wall: whichever way the screen clear left
    /// the forts, their balls meet the first row; they re-aim at the nearest brick as each one
    /// breaks (the broken one still among them that frame), and the next row lies across that
    /// line.
    /// </summary>
    static GameObject Wave(string name)
    {
        Transform holder = Prefabs();
        if (holder.Find(name) != null)
        {
            return holder.Find(name).gameObject;
        }
        GameObject wave = Obj(name, holder);
        for (int i = 0; i < 8; i++)
        {
            GameObject brick = Obj("brick" + i, wave.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(BrickGuoQing));
            brick.tag = "Brick";
            brick.transform.localPosition = new Vector3(0, SlotY, -3.75f * i);
            brick.transform.localScale = new Vector3(33, 3.2f, 3.2f);
            brick.GetComponent<Rigidbody>().isKinematic = true;
            brick.GetComponent<Rigidbody>().useGravity = false;
            Obj("healthText", brick.transform, typeof(TextMesh)).transform.localPosition = new Vector3(0, 0.6f, 0);
            brick.GetComponent<BrickGuoQing>().brickShadow = holder.Find("BrickShadow").gameObject;
        }
        return wave;
    }

    /// <summary>
    /// The HUD entry opens the pumpkin shop: six tiers, each with its claimed mark.
    /// </summary>
    static void Halloween(HalloweenManager halloween)
    {
        halloween.halloweenEnter.transform.localPosition = new Vector3(-300, 200, 0);
        halloween.halloweenEnter.AddComponent<Image>();
        Wire(halloween.halloweenEnter.AddComponent<Button>(), halloween.EnterHalloween);
        Btn("backBtn", halloween.content, 300, 500, halloween.ExitHalloween);
        halloween.claimButtons = new Button[6];
        halloween.claimedButtons = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            halloween.claimButtons[i] = UI("claim" + i, halloween.content, 0, 300 - 120 * i, typeof(Image), typeof(Button)).GetComponent<Button>();
            halloween.claimedButtons[i] = UI("claimed", halloween.claimButtons[i].transform, 0, 0, typeof(Text));
            halloween.claimedButtons[i].GetComponent<Text>().text = "claimed";
        }
    }
}
