/*
 * Builds the main scene in code. Register binds the name Idle3D to BuildIdle3D. BuildIdle3D first
 * makes the shared prefabs under the holder, then creates the managers, camera, canvas, the
 * field's walls and triggers, the slots, the brick spawner, the HUD, the popups and the battle
 * objects, and sets the components' references as it goes. Asset finds prefabs by name among the
 * holder's children, so IdlePrefabs must run before any Asset call. Creation order matters where
 * one component's Awake or Start reads another's, and the partial Wire methods run last, once
 * every named object exists, since they look objects up by path.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using MarchingBytes;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The main scene, built as the engine would load it: the game's classes on named objects with
/// their serialized fields filled, prefabs under the inactive holder, blank art.
/// World layout (z runs from the brick field towards the player): bricks start at z 0 and spawn
/// at z -37.5, the clear line is at z 27, the shooting slots (10-14) at z 36, the storage slots
/// (0-9) at z 41 and 45; the camera looks down the field from z 62.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The height of slots, bricks and triggers above the floor. The floor box is centred at y -0.5
    /// and is 1 high, so its top face is at y 0.
    /// </summary>
    public const float SlotY = 1.6f;
    /// <summary>
    /// The number of fort levels. Each level gets one fort prefab, one model, one shop sprite, one
    /// ball pool and one fort table entry, indexed by level minus one.
    /// </summary>
    public const int FortLevels = 50;

    public static void Register()
    {
        // The scene's name here must match the one Commands.Boot passes to LoadScene.
        EngineHost.RegisterScene("Idle3D", BuildIdle3D);
        RegisterChallenge3D();
    }

    static partial void RegisterChallenge3D();

    public static void BuildIdle3D()
    {
        // This must come first, because every Asset call below finds a holder child by name and
        // throws on a missing one.
        IdlePrefabs();

        GameObject creator = Obj("InstanceCreator", null, typeof(InstanceCreator));
        // The persistent managers are copies of holder prefabs that IdlePrefabs builds.
        creator.GetComponent<InstanceCreator>().instances = new[] { Asset("TTADManager"), Asset("AdMobManager"), Asset("AdjustManager"), Asset("AudioManager"), Asset("EasyObjectPool") };
        // The Google Play build (no TT ads: every rewarded video through AdMob) when GOOGLE_PLAY=1
        creator.GetComponent<InstanceCreator>().GooglePlay = Environment.GetEnvironmentVariable("GOOGLE_PLAY") == "1";
        // The timer's template is the Timer prefab from the holder.
        Obj("TimerCreater", null, typeof(TimerCreater)).GetComponent<TimerCreater>().CloneTemp = Asset("Timer");

        // Balls pass through each other (the project's layer matrix).
        Physics.IgnoreLayerCollision(9, 9);

        // Camera and light
        GameObject cam = MainCamera();

        // The canvas has to exist before the shop panel and every HUD object, which are all
        // parented under it.
        Transform canvas = Canvas();

        // The shop panel carries ShopManager (awake at load, hidden after the first frame, as the
        // balls' tags in battle need it closed) before League, whose Awake reads its prices.
        GameObject shop = UI("Shop", canvas, 0, 0, typeof(ShopManager), typeof(ShopChange));
        // Shop fills the panel's rows, views and star counter before the engine starts
        // ShopManager.
        Shop(shop, canvas);
        EngineHost.Post(() => shop.SetActive(false), 1);

        // The field
        GameObject ballParent = Obj("BallParent", null);
        GameObject floor = Obj("Floor", null, typeof(BoxCollider));
        floor.tag = "floor";
        // The floor is centred at z -5 and 120 long, so it spans z -65 to 55 and reaches the near
        // wall.
        floor.transform.position = new Vector3(0, -0.5f, -5);
        floor.GetComponent<BoxCollider>().size = new Vector3(40, 1, 120);
        Transform walls = Obj("Walls", null).transform;
        // The side walls stand at x -17 and x 17, each 120 long like the floor.
        Box("WallLeft", walls, new Vector3(-17, 5, -5), new Vector3(1, 10, 120), false);
        Box("WallRight", walls, new Vector3(17, 5, -5), new Vector3(1, 10, 120), false);
        // The far wall lies beyond the brick spawn line at z -37.5, and the near wall beyond the
        // shop building at z 50.
        Box("WallFar", walls, new Vector3(0, 5, -55), new Vector3(40, 10, 1), false).tag = "Down";
        Box("WallNear", walls, new Vector3(0, 5, 55), new Vector3(40, 10, 1), false).tag = "Down";
        // A trigger carrying DestroyBall, 2 deep around z 31, sits between the clear line at 27
        // and the shooting slots at 36.
        Box("DestroyBall", walls, new Vector3(0, SlotY, 31), new Vector3(40, 6, 2), true).AddComponent<DestroyBall>();
        // Triggers at z 27 and z 15 carry DestroyTriiger and AlarmTrigger. Each spans the field's
        // 40 width at slot height.
        Box("DestroyTriiger", null, new Vector3(0, SlotY, 27), new Vector3(40, 4, 1), true).AddComponent<DestroyTriiger>();
        Box("AlarmTrigger", null, new Vector3(0, SlotY, 15), new Vector3(40, 4, 1), true).AddComponent<AlarmTrigger>();
        Alarm alarm = Add<Alarm>("Alarm", null);
        // The alarm sits on the clear line, just above the floor.
        alarm.transform.position = new Vector3(0, 0.1f, 27);
        FillBlanks(alarm);
        // BrickMesh sits at z 32, on the player's side of the clear line.
        Obj("BrickMesh", null, typeof(BrickMesh)).transform.position = new Vector3(0, SlotY, 32);

        // Forts and slots: FortGenerate3D starts before Plantform3D, whose Start restores the forts.
        Obj("FortGenerate3D", null, typeof(FortGenerate3D));
        FortManager3D fortManager = Add<FortManager3D>("FortManager3D", null);
        // forts[i] holds the prefab for level i + 1, so forts[0] is Fort1 and forts[49] is Fort50.
        fortManager.forts = new Transform[FortLevels];
        for (int i = 0; i < FortLevels; i++)
        {
            fortManager.forts[i] = Asset("Fort" + (i + 1)).transform;
        }
        Plantform3D plantform = Add<Plantform3D>("Plantform3D", null);
        // There are fifteen slots, each with its own highlight object at the same index.
        plantform.plantforms = new Transform[15];
        plantform.targetLight = new GameObject[15];
        for (int i = 0; i < 15; i++)
        {
            // Slots 10 to 14 form the shooting row at z 36, from x -8 to 8 in steps of 4. Slots 0
            // to 4 and 5 to 9 repeat those x positions in the storage rows at z 41 and 45. For
            // example, slot 7 gives i % 5 = 2, so x 0 and z 45, and slot 12 gives x 0 and z 36.
            Vector3 pos = i >= 10 ? new Vector3(-8 + 4 * (i - 10), SlotY, 36) : new Vector3(-8 + 4 * (i % 5), SlotY, i < 5 ? 41 : 45);
            // The slot's collider is what a dragged fort's pointer ray finds.
            plantform.plantforms[i] = Box("Plantform" + i, plantform.transform, pos, new Vector3(3, 0.2f, 3), true).transform;
            // The slot object stands at SlotY, so its collider's centre is moved down by SlotY to
            // lie as a thin plate on the floor at y 0.
            plantform.plantforms[i].GetComponent<BoxCollider>().center = new Vector3(0, -SlotY, 0);
            plantform.targetLight[i] = Obj("targetLight" + i, plantform.transform, typeof(MeshRenderer));
            // Each highlight lies 0.05 above the floor, right under its slot, and starts hidden.
            plantform.targetLight[i].transform.position = pos - new Vector3(0, SlotY - 0.05f, 0);
            plantform.targetLight[i].SetActive(false);
        }
        plantform.fullAlarm = Asset("FullAlarm");
        // The trash shows while a fort is dragged.
        GameObject trash = Box("Trash", null, new Vector3(12.5f, SlotY, 43), new Vector3(3, 3, 3), false);
        trash.SetActive(false);

        // Bricks
        Transform brickParent = Obj("BrickParent", null).transform;
        BrickGenerate bricks = Add<BrickGenerate>("BrickGenerate", null);
        // Four brick prefabs are used, built in IdlePrefabs under the same names.
        bricks.bricks = new[] { Asset("Brick_normal"), Asset("Brick_star"), Asset("Brick_big"), Asset("Brick_high") };
        bricks.parent = brickParent;
        bricks.brickInitPos = Obj("brickInitPos", bricks.transform).transform;
        // The first-brick reference point is on the right side of the field at z 0, where the
        // brick field starts.
        bricks.brickInitPos.position = new Vector3(13.125f, SlotY, 0);
        bricks.TopPos = Obj("TopPos", bricks.transform).transform;
        // TopPos marks the spawn line at z -37.5, which is ten steps of 3.75 beyond z 0.
        bricks.TopPos.position = new Vector3(0, SlotY, -37.5f);
        GoldDown goldDown = Add<GoldDown>("GoldDown", canvas);
        // GoldDown starts hidden under the canvas, and the brick spawner holds on to its object.
        goldDown.gameObject.SetActive(false);
        FillBlanks(goldDown);
        bricks.goldDown = goldDown.gameObject;
        FillBlanks(bricks);
        Obj("GuoQingBox", null);

        PSManager ps = Add<PSManager>("PSManager", null);
        FillBlanks(ps);
        // FiveAnima gets a SpriteRenderer and FivePs added to it here.
        ps.FiveAnima.AddComponent<SpriteRenderer>();
        ps.FiveAnima.AddComponent<FivePs>();
        PopManager pops = Add<PopManager>("PopManager", null);
        pops.MergePop = Asset("MergePop");
        // TrashcanPop is the 3D trash box itself, not a UI popup.
        pops.TrashcanPop = trash;
        FillBlanks(pops);

        // Managers without a place of their own
        Obj("FaceBookGetLog", null, typeof(FaceBookGetLog), typeof(FacebookManager), typeof(FPS));
        Obj("BattleTargeting", null, typeof(BattleTargeting));
        ScrollView3D scroll = Add<ScrollView3D>("ScrollView3D", null);
        // ScrollView3D is given the main camera's transform.
        scroll.cameraTrans = cam.transform;

        // The shop building: buy button, shop, speed-up and auto-merge buttons (3D, under the slots)
        ShootShop3D shootShop = Add<ShootShop3D>("ShootShop3D", null);
        // The shop building stands at z 50, behind the storage rows. Box places its children in
        // world coordinates, so the buy box shares the parent's position.
        shootShop.transform.position = new Vector3(0, SlotY, 50);
        GameObject buy = Box("buy", shootShop.transform, new Vector3(0, SlotY, 50), new Vector3(4, 2, 2), false);
        buy.AddComponent<SpriteRenderer>();
        Obj("price", buy.transform, typeof(TextMesh));
        Obj("btn", buy.transform, typeof(MeshRenderer));
        // The buy box is a 3D object with a Button, so a tap command finds the Button and invokes
        // OnBuyBtn directly, while its screen point comes through the camera.
        Wire(buy.AddComponent<Button>(), shootShop.OnBuyBtn);
        Obj("tank", shootShop.transform).transform.position = new Vector3(0, SlotY, 52);
        // The fort shop button at x -8 and the speed-up button at x 8 share z 50. The auto-merge
        // button sits behind speed-up at z 53.
        Box("ShootShopShop_Button", shootShop.transform, new Vector3(-8, SlotY, 50), new Vector3(3, 2, 2), false).AddComponent<ShootShopShop_Button>();
        Box("SpeedUp_3DBtn", shootShop.transform, new Vector3(8, SlotY, 50), new Vector3(3, 2, 2), false).AddComponent<SpeedUp_3DBtn>();
        Box("Automerge_3DBtn", shootShop.transform, new Vector3(8, SlotY, 53), new Vector3(3, 2, 2), false).AddComponent<Automerge_3DBtn>();
        shootShop.shop = shop;
        shootShop.buyAlarm = Asset("BuyAlarm");
        shootShop.goldPos = Obj("goldPos", shootShop.transform).transform;
        SpeedUpPop speedUp = Popup<SpeedUpPop>(canvas, "speedUpPop", out GameObject speedUpPanel);
        // The speed-up panel, not its screen object, is what ShootShop3D shows.
        shootShop.speedUpPop = speedUpPanel;

        // The HUD and the screens, each class on a UI object named after it under the Canvas
        Gold gold = Add<Gold>("Gold", canvas);
        gold.transform.localPosition = new Vector3(-200, 600, 0);
        // The gold count is a TextMesh above the shop building, at z 50 and height 4, and it is
        // not a child of the Gold UI object. FlyDiamond and LineGold below both aim at this
        // transform.
        gold.gold = Obj("gold", shootShop.transform, typeof(TextMesh)).GetComponent<TextMesh>();
        gold.gold.transform.position = new Vector3(0, 4, 50);
        FillBlanks(gold);
        Diamond diamond = Add<Diamond>("Diamond", canvas);
        diamond.transform.localPosition = new Vector3(200, 600, 0);
        diamond.diamond = Add<Text>("diamond", diamond.transform);
        // The star count shown over the popups
        diamond.diamond2 = shop.GetComponent<ShopManager>().commonStar.transform.Find("star").GetComponent<Text>();
        // The star gift background starts hidden, and StarGift is created under it, so it is
        // hidden as well.
        diamond.starGiftBG = Add<Image>("starGiftBG", diamond.transform);
        diamond.starGiftBG.gameObject.SetActive(false);
        StarGift starGift = Add<StarGift>("StarGift", diamond.starGiftBG.transform);
        diamond.starGift = starGift.gameObject;
        FillBlanks(starGift);
        FillBlanks(diamond);

        FlyDiamond fly = Add<FlyDiamond>("FlyDiamond", null);
        // Flying gold and stars come from holder prefabs. Stars fly to the HUD diamond text, and
        // gold flies to the 3D gold count.
        fly.flyGold = Asset("FlyGold").transform;
        fly.flyStar = Asset("FlyStar").transform;
        fly.StarPos = diamond.diamond.transform;
        fly.generatePos = Obj("generatePos", fly.transform).transform;
        fly.targetPos = gold.gold.transform;
        fly.piggyPos = Obj("piggyPos", fly.transform).transform;

        League league = Add<League>("League", canvas);
        league.transform.localPosition = new Vector3(0, 450, 0);
        // There is one badge prefab per league name, lowest first, so league i uses
        // LeagueNames[i], from bronze4 at 0 to immortal1 at 45.
        league.leagues = new GameObject[LeagueNames.Length];
        for (int i = 0; i < LeagueNames.Length; i++)
        {
            league.leagues[i] = Asset(LeagueNames[i]);
        }
        FillBlanks(league);
        Progress progress = Add<Progress>("Progress", canvas);
        progress.transform.localPosition = new Vector3(0, 520, 0);
        progress.ballParent = ballParent.transform;
        // The suggestion popup is a hidden child 500 below the progress bar.
        progress.suggestPop = UI("suggestPop", progress.transform, 0, -500, typeof(SuggestPop));
        progress.suggestPop.SetActive(false);
        FillBlanks(progress.suggestPop.GetComponent<SuggestPop>());
        // The bar and its full-bar button on the screen, the rank buttons and popups in the suggestion
        progress.slider = Add<Slider>("slider", progress.transform);
        progress.curLevel = Add<Text>("curLevel", progress.transform);
        progress.nextLevel = Add<Text>("nextLevel", progress.transform);
        // The next-league button starts hidden under the bar.
        progress.nextLeague = UI("nextLeague", progress.transform, 0, -60, typeof(Image), typeof(Button));
        progress.nextLeague.SetActive(false);
        FillBlanks(progress, progress.suggestPop.transform);
        // The gold and goldSlider fields stay on the visible PiggyGold object, and everything else
        // goes into the hidden piggyPop panel.
        PiggyGold piggy = Popup<PiggyGold>(canvas, "piggyPop", out _, "gold", "goldSlider");
        piggy.transform.localPosition = new Vector3(-300, 450, 0);

        GuideManager guide = Add<GuideManager>("GuideManager", canvas);
        // The guide mask carries Guide and starts hidden.
        guide.guideMask = UI("guideMask", guide.transform, 0, 0, typeof(Guide));
        guide.guideMask.SetActive(false);
        FillBlanks(guide.guideMask.GetComponent<Guide>());
        FillBlanks(guide);
        Finger<BuyFinger>(guide.buyFinger);
        Finger<MergeFinger>(guide.mergeFinger);
        // The drag finger ends on slot 12, the middle of the shooting row, and the trash finger
        // ends on the trash box.
        Finger<DragFinger>(guide.dragFinger).end = plantform.plantforms[12];
        Finger<TrashFinger>(guide.trashFinger).end = trash.transform;

        // The popups of the start (offline earnings, the new day's check-in), wired here
        OfflineReward offline = Popup<OfflineReward>(canvas, "offlineGO", out GameObject offlinePanel);
        // OfflinePop sits on the hidden panel itself, next to its buttons.
        OfflinePop offlinePop = offlinePanel.AddComponent<OfflinePop>();
        Btn("freeBtn", offlinePanel.transform, -200, -300, offline.GetOfflineReward);
        // OfflinePop keeps the ad and star buttons' transforms. The free button is only wired to
        // OfflineReward.
        offlinePop.adBtn = Btn("adBtn", offlinePanel.transform, 0, -300, offlinePop.OnAdBtn).transform;
        offlinePop.starBtn = Btn("starBtn", offlinePanel.transform, 200, -300, offline.GetStarOfflineReward).transform;
        FillBlanks(offlinePop);
        CheckIn checkIn = Popup<CheckIn>(canvas, "checkInPop", out GameObject checkInPanel);
        // Seven marks, one for each check-in day, placed 100 apart from x -300 to x 300 and hidden
        // until claimed.
        checkIn.gettedGOs = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            checkIn.gettedGOs[i] = UI("getted" + i, checkIn.content, -300 + 100 * i, 0);
            checkIn.gettedGOs[i].SetActive(false);
        }
        // claimBtn and adBtn already exist on the screen, so only their listeners are added here.
        Wire(checkIn.claimBtn, checkIn.OnClaimBtn);
        Wire(checkIn.adBtn, checkIn.OnAdBtn);
        Btn("closeBtn", checkInPanel.transform, 300, 500, checkIn.OnCloseBtn);
        Popup<AutoMergePop>(canvas, "autoMergePop", out _);
        // An empty bounds array, so the turntable has no reward objects of its own.
        Popup<TurnTable>(canvas, "turntableGO", out _).bounds = new GameObject[0];
        Popup<FortLevelUp>(canvas, "fortLevelUpPop", out _);
        Popup<Setting>(canvas, "settingPop", out GameObject settingPanel);
        UI("Audio_Menu", settingPanel.transform, -100, 0, typeof(Image), typeof(Button), typeof(Audio_Menu));
        UI("Taptic_Menu", settingPanel.transform, 100, 0, typeof(Image), typeof(Button), typeof(Taptic_Menu), typeof(ScaleUIP));
        UI("settingBtn", canvas, 300, 600, typeof(Image), typeof(Button), typeof(ScaleUI), typeof(TapticUI));
        // gauntletBtn is a HUD field, so it stays on the visible screen object, and it gets the
        // Punch component.
        Popup<Gauntlet>(canvas, "gauntletPop", out _, "gauntletBtn").gauntletBtn.AddComponent<Punch>();
        Popup<GuoQing>(canvas, "pop", out _, "guoqing", "starNumber");
        HalloweenManager halloween = Popup<HalloweenManager>(canvas, "halloweenPop", out _, "halloweenEnter");
        UI("unlock", halloween.halloweenEnter.transform, 0, 0);
        // The claim arrays start empty. WireEvents later replaces them with six buttons and six
        // marks.
        halloween.claimButtons = new Button[0];
        halloween.claimedButtons = new GameObject[0];
        ChallengeEntry(canvas, ps);
        Menu3D menu = Add<Menu3D>("Menu3D", canvas);
        menu.menu = UI("menu", menu.transform, 0, 0);
        // The menu opens by scale. At zero scale, Commands' screen listing skips the whole menu.
        menu.menu.transform.localScale = Vector3.zero;
        menu.chinese = UI("chinese", menu.menu.transform, 0, 0);
        Add<Text>("Text", UI("curPowerC", menu.chinese.transform, 0, 200).transform);
        menu.english = UI("english", menu.menu.transform, 0, 0);
        Add<Text>("Text", UI("curPowerE", menu.english.transform, 0, 200).transform);
        // This needs the light that MainCamera created, because GameObject.Find only finds active
        // objects by name.
        menu.sceneLight = GameObject.Find("DirectionalLight").GetComponent<Light>();
        FillBlanks(menu, menu.menu.transform);
        // menuGold moves into the menu panel and keeps its local position and scale.
        gold.menuGold.transform.SetParent(menu.menu.transform, false);
        StarShop starShop = Add<StarShop>("StarShop", canvas);
        StarShopBtn starShopBtn = Add<StarShopBtn>("StarShopBtn", canvas);
        starShopBtn.starShop = starShop.gameObject;
        FillBlanks(starShopBtn);
        StarGetNew starGetNew = Add<StarGetNew>("StarGetNew", canvas);
        starGetNew.starShop = starShop.gameObject;
        FillBlanks(starGetNew);
        Cheat cheat = Add<Cheat>("Cheat", canvas);
        // The cheat panel's three input fields can be filled with the type command even while the
        // panel is hidden.
        foreach (string field in new[] { "star", "rand", "gold" })
        {
            Add<InputField>(field, cheat.transform);
        }
        cheat.gameObject.SetActive(false);
        // CheatBtn holds the hidden cheat panel's object.
        Add<CheatBtn>("CheatBtn", canvas).cheat = cheat.gameObject;
        // The boss tip starts hidden, 300 above the canvas centre.
        UI("BossTip", canvas, 0, 300, typeof(Text), typeof(BossTip)).SetActive(false);

        TargetingSelf targeting = UI("TargetingSelf", canvas, 0, 100, typeof(Image), typeof(TargetingSelf)).GetComponent<TargetingSelf>();
        targeting.aim = Asset("Aim");
        // The aim band runs along the field's centre line, with down at z 30 on the player's side
        // and up at z -30 towards the spawn line.
        Transform band = Obj("AimBand", null).transform;
        targeting.down = Obj("down", band).transform;
        targeting.down.position = new Vector3(0, SlotY, 30);
        targeting.up = Obj("up", band).transform;
        targeting.up.position = new Vector3(0, SlotY, -30);

        TipPop tipPop = Add<TipPop>("TipPop", canvas);
        tipPop.tip = Asset("Tip");
        // The full-storage tip covers the canvas centre with the text FULL and starts hidden.
        tipPop.fullTip = UI("fullTip", canvas, 0, 0, typeof(FullTip));
        Add<Text>("Text", tipPop.fullTip.transform).text = "FULL";
        tipPop.fullTip.SetActive(false);
        LineGold lineGold = Add<LineGold>("LineGold", null);
        // LineGold aims at the same 3D gold count as FlyDiamond.
        lineGold.target = gold.gold.transform;
        FillBlanks(lineGold);

        // Crates drop from above the free storage slots
        PackageManager packages = Add<PackageManager>("PackageManager", null);
        packages.fortPackage = Asset("FortPackage");
        packages.fortPackage_big = Asset("FortPackage_big");
        // The mask covers the canvas and starts hidden, and the big crate popup is its child.
        packages.popMask = UI("popMask", canvas, 0, 0, typeof(Image));
        packages.popMask.SetActive(false);
        packages.bigPop = UI("bigPop", packages.popMask.transform, 0, 0);
        FillBlanks(packages, packages.bigPop.transform);

        // The UFO flies by over the field
        Eventt ufo = Box("Eventt", null, new Vector3(-30, 12, 0), new Vector3(3, 2, 3), false).AddComponent<Eventt>();
        ufo.initPos = Obj("initPos", null).transform;
        // The UFO starts at x -30, height 12, to the left of the field and above it.
        ufo.initPos.position = new Vector3(-30, 12, 0);
        // There are two three-point paths, pathPos going from x -20 to 20 and path2Pos going back
        // from 20 to -20.
        ufo.pathPos = Path("pathPos", -20, 20);
        ufo.path2Pos = Path("path2Pos", 20, -20);
        Obj("model", ufo.transform, typeof(MeshRenderer), typeof(CheckUfoVisible), typeof(EventPS));
        ufo.eventPop = UI("EventPop", canvas, 0, 0, typeof(EventPop));
        ufo.eventPop.SetActive(false);
        FillBlanks(ufo.eventPop.GetComponent<EventPop>());

        // Battle: its objects exist (the battle part wires them), hidden until a battle starts.
        Battle battle = Popup<Battle>(canvas, "battlePop", out _);
        // Its entry on the screen, found by name (the popup's own "battle" is inside the panel)
        UI("battle", battle.transform, -300, 300, typeof(Image), typeof(Button));
        // Empty lists of normal-mode and battle-mode objects.
        battle.normalGOs = new GameObject[0];
        battle.battleGOs = new GameObject[0];
        // match is a child of the battle panel, and BattleLoading is added to it.
        battle.match.AddComponent<BattleLoading>();
        // The settlement screen starts hidden, with win and fail markers under it that are also
        // hidden.
        battle.settlePop = UI("BattleSettle", canvas, 0, 0, typeof(BattleSettle));
        battle.settlePop.SetActive(false);
        FillBlanks(battle.settlePop.GetComponent<BattleSettle>());
        UI("win", battle.settlePop.transform, 0, 200).SetActive(false);
        UI("fail", battle.settlePop.transform, 0, 200).SetActive(false);
        battle.settlePop.GetComponent<BattleSettle>().mask.AddComponent<BettleSettleMask>();
        FillBlanks(battle.settlePop.GetComponent<BattleSettle>().mask.GetComponent<BettleSettleMask>());
        // The battle HUD starts hidden, with its bar and its aim control under it.
        GameObject battleUI = UI("BattleUI", canvas, 0, 0, typeof(PKSlider));
        battleUI.SetActive(false);
        FillBlanks(battleUI.GetComponent<PKSlider>());
        FillBlanks(UI("BattleTargetingSelf", battleUI.transform, 0, 0, typeof(Image), typeof(BattleTargetingSelf)).GetComponent<BattleTargetingSelf>());
        BattleRank rank = UI("BattleRank", canvas, 0, 0, typeof(BattleRank)).GetComponent<BattleRank>();
        rank.gameObject.SetActive(false);
        rank.battleCell = Asset("BattleCell");
        FillBlanks(rank);
        BattleFort battleFort = Add<BattleFort>("BattleFort", null);
        // Five own slots sit on the shooting row's positions at z 36. Five opponent slots mirror
        // them at z -40, turned 180° about y to face the player's side.
        battleFort.plantform = new Transform[5];
        battleFort.ioPlantform = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            battleFort.plantform[i] = Obj("plantform" + i, battleFort.transform).transform;
            battleFort.plantform[i].position = new Vector3(-8 + 4 * i, SlotY, 36);
            battleFort.ioPlantform[i] = Obj("ioPlantform" + i, battleFort.transform).transform;
            battleFort.ioPlantform[i].position = new Vector3(-8 + 4 * i, SlotY, -40);
            battleFort.ioPlantform[i].rotation = Quaternion.Euler(0, 180, 0);
        }
        BattleBrickGenerate battleBricks = Add<BattleBrickGenerate>("BattleBrickGenerate", null);
        battleBricks.brick = Asset("BattleBrick");
        FillBlanks(battleBricks);
        FillBlanks(Add<BattleAlarm>("BattleAlarm", null));
        GameObject battleField = Obj("BattleField", null);
        // The battle triggers repeat the main field's alarm and clear line, at z 15 and z 27. The
        // whole battle field starts hidden.
        Box("BattleAlarmTrigger", battleField.transform, new Vector3(0, SlotY, 15), new Vector3(40, 4, 1), true).AddComponent<BattleAlarmTrigger>();
        Box("BattleEndTrigger", battleField.transform, new Vector3(0, SlotY, 27), new Vector3(40, 4, 1), true).AddComponent<BattleEndTrigger>();
        battleField.SetActive(false);

        WireShops(canvas);
        WireLeague(canvas);
        WireBattle(canvas);
        WireRewards(canvas);
        WireMenus(canvas);
        WireEvents(canvas);
    }

    /// <summary>
    /// Buy, fort shop, speed-up, auto-merge, star shop buttons (jobs 2, 4, 5, 6, 22).
    /// </summary>
    static partial void WireShops(Transform canvas);

    /// <summary>
    /// Tutorial, National Day, Halloween and cheat panel (jobs 20, 25, 26, 27).
    /// </summary>
    static partial void WireEvents(Transform canvas);

    /// <summary>
    /// League bar, suggestion, rank up and down (job 15).
    /// </summary>
    static partial void WireLeague(Transform canvas);

    /// <summary>
    /// Battle, gauntlet, rank list (job 23).
    /// </summary>
    static partial void WireBattle(Transform canvas);

    /// <summary>
    /// Star gift, turntable, UFO, crates, piggy bank, merge pop (jobs 9-14; the offline and
    /// check-in popups of jobs 7 and 8 are wired above).
    /// </summary>
    static partial void WireRewards(Transform canvas);

    /// <summary>
    /// Menu, settings, tutorial, events, cheat panel (jobs 17-21, 25-27).
    /// </summary>
    static partial void WireMenus(Transform canvas);

    // The camera looking down the field from behind the slots, and the light.
    static GameObject MainCamera()
    {
        GameObject cam = Obj("MainCamera", null, typeof(Camera));
        cam.tag = "MainCamera";
        // The camera stands at height 40 and z 62, behind the shop. It is pitched down 50° and
        // turned 180° so that it looks towards negative z, down the field.
        cam.transform.position = new Vector3(0, 40, 62);
        cam.transform.rotation = Quaternion.Euler(50, 180, 0);
        GameAdaptation adaptation = cam.AddComponent<GameAdaptation>();
        adaptation.pos755 = Obj("pos755", cam.transform).transform;
        adaptation.pos1124 = Obj("pos1124", cam.transform).transform;
        // Empty lists of UI transforms for GameAdaptation.
        adaptation.uis = new Transform[0];
        adaptation.shopUIs = new Transform[0];
        // The directional light is created here, and Menu3D later finds it by this name.
        Add<Light>("DirectionalLight", null).transform.rotation = Quaternion.Euler(50, -30, 0);
        return cam;
    }

    static Transform Canvas()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        RectTransform rect = (RectTransform)canvas.transform;
        // The canvas centre is half its 750 by 1334 size, so its lower-left corner is at the
        // origin and a UI object's position equals a screen point, which Commands.ScreenPoint
        // relies on.
        rect.position = new Vector3(375, 667, 0);
        rect.sizeDelta = new Vector2(750, 1334);
        return rect;
    }

    /// <summary>
    /// A solid box (or trigger) at a world position.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 pos, Vector3 size, bool trigger)
    {
        GameObject go = Obj(name, parent, typeof(BoxCollider));
        go.transform.position = pos;
        go.GetComponent<BoxCollider>().size = size;
        // Non-trigger boxes block physics bodies, while triggers only report overlaps.
        go.GetComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static Transform[] Path(string name, float fromX, float toX)
    {
        Transform parent = Obj(name, null).transform;
        Transform[] points = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            points[i] = Obj(name + i, parent).transform;
            // Three points at height 12, evenly spaced in x from fromX to toX and in z from -10 to
            // 0. For example, Path("pathPos", -20, 20) gives x -20, 0 and 20 at z -10, -5 and 0.
            points[i].position = new Vector3(Mathf.Lerp(fromX, toX, i / 2f), 12, -10 + 5 * i);
        }
        return points;
    }

    /// <summary>
    /// A screen of class T on an active UI object under the Canvas; its panel (the named
    /// GameObject field) an inactive child holding the rest of its blanks, but the named HUD
    /// fields, which stay on the screen's object.
    /// </summary>
    static T Popup<T>(Transform canvas, string panelField, out GameObject panel, params string[] hud) where T : Component
    {
        // The screen object takes the class's name, so paths use the type name, for example
        // Canvas/CheckIn/checkInPop.
        T screen = Add<T>(typeof(T).Name, canvas);
        panel = UI(panelField, screen.transform, 0, 0);
        panel.SetActive(false);
        // The null-conditional call lets a class with no field of that name just leave the panel
        // unreferenced.
        typeof(T).GetField(panelField)?.SetValue(screen, panel);
        foreach (string field in hud)
        {
            // Each hud name has to be a public instance field of T, because GetField returns null
            // for any other name.
            FieldInfo info = typeof(T).GetField(field);
            Type type = info.FieldType;
            GameObject go = UI(field, screen.transform, 0, 0);
            // an entry that shows up when its event comes
            go.SetActive(type != typeof(GameObject));
            // A GameObject field gets the object itself, a Transform-typed field gets its
            // transform, and any other type gets a new component of that type added to the object,
            // for example a Slider for a Slider field.
            info.SetValue(screen, type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? (object)go.transform : go.AddComponent(type));
        }
        FillBlanks(screen, panel.transform);
        return screen;
    }

    /// <summary>
    /// A tutorial finger: the script sits on a child of the finger object it hides when done.
    /// </summary>
    static T Finger<T>(GameObject finger) where T : Component
    {
        // The script's object is named finger and parented to the finger object.
        return Add<T>("finger", finger.transform);
    }

    // League badges, lowest first; the names are the keys of League's Chinese names.
    static readonly string[] LeagueNames =
    {
        "bronze4", "bronze3", "bronze2", "bronze1", "silver4", "silver3", "silver2", "silver1",
        "gold4", "gold3", "gold2", "gold1", "platinum4", "platinum3", "platinum2", "platinum1",
        "diamond4", "diamond3", "diamond2", "diamond1", "master5", "master4", "master3", "master2", "master1",
        "grandmaster5", "grandmaster4", "grandmaster3", "grandmaster2", "grandmaster1", "challenger",
        "infinite5", "infinite4", "infinite3", "infinite2", "infinite1", "eternal5", "eternal4", "eternal3", "eternal2", "eternal1",
        "immortal5", "immortal4", "immortal3", "immortal2", "immortal1"
    };

    public static GameObject Asset(string name)
    {
        // Transform.Find with a plain name searches only the holder's direct children. A missing
        // name gives null, and reading gameObject from it throws.
        return Prefabs().Find(name).gameObject;
    }

    /// <summary>
    /// The prefabs of the main scene, made once (assets outlive scene loads).
    /// </summary>
    public static Transform IdlePrefabs()
    {
        Transform holder = Prefabs();
        // Only Fort1 is checked, so any holder that has it counts as built and is returned
        // unchanged.
        if (holder.Find("Fort1") != null)
        {
            return holder;
        }
        // The per-level fire rate and attack are the shop's own tables.
        ShopManager tables = (ShopManager)RuntimeHelpers.GetUninitializedObject(typeof(ShopManager));
        // An uninitialized ShopManager, with no constructor run and no object under it, is enough
        // to call the private InitFortRateAtk, after which fortAtk and fortRate are read. It is
        // never added to an object.
        typeof(ShopManager).GetMethod("InitFortRateAtk", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tables, null);

        GameObject ball = Obj("Ball", holder, typeof(Rigidbody), typeof(SphereCollider), typeof(Ball3D), typeof(BallAtk));
        // Layer 9 is the layer BuildIdle3D sets to ignore collisions with itself, so balls pass
        // through each other.
        ball.layer = 9;
        ball.transform.localScale = Vector3.one * 0.5f;
        ball.GetComponent<Rigidbody>().mass = 0.2f;
        // Balls are light and float without gravity.
        ball.GetComponent<Rigidbody>().useGravity = false;
        // The ball's speed particle child starts hidden.
        ball.GetComponent<Ball3D>().speed = Obj("speed", ball.transform, typeof(ParticleSystem));
        ball.GetComponent<Ball3D>().speed.SetActive(false);
        for (int i = 1; i <= FortLevels; i++)
        {
            GameObject fort = Obj("Fort" + i, holder, typeof(SphereCollider), typeof(TankMerge3D), typeof(TankController));
            // Each fort has a sphere collider with radius 1.2.
            fort.GetComponent<SphereCollider>().radius = 1.2f;
            ShootBall3D shoot = Obj("RealTank", fort.transform, typeof(MeshRenderer), typeof(ShootBall3D)).GetComponent<ShootBall3D>();
            // The fort turns its back to its target (TankController), the tank faces it.
            shoot.transform.localRotation = Quaternion.Euler(0, 180, 0);
            // Two spawn points 2 ahead of the tank, one centred and one offset 0.6 to the side.
            Obj("generatePos", shoot.transform).transform.localPosition = new Vector3(0, 0, 2);
            Obj("generatePos2", shoot.transform).transform.localPosition = new Vector3(0.6f, 0, 2);
            shoot.fortLv = i;
            // Level i reads index i - 1 of each table, so the tables need at least FortLevels
            // entries.
            shoot.shootAtack = tables.fortAtk[i - 1];
            // shootRate is the reciprocal of the table value, so a table value of 2 gives 0.5.
            shoot.shootRate = 1 / tables.fortRate[i - 1];
            shoot.ball = ball;
            fort.GetComponent<TankMerge3D>().shootBall = shoot;
            // A separate model object for each level becomes the shop's fortModel entry.
            Obj("Model" + i, holder, typeof(MeshRenderer));
        }

        GameObject shadow = Obj("BrickShadow", holder, typeof(MeshRenderer));
        foreach (string name in new[] { "Brick_normal", "Brick_star", "Brick_big", "Brick_high" })
        {
            GameObject brick = Obj(name, holder, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(Brick));
            brick.tag = "Brick";
            // Brick_big is 10.7 wide and deep. The other three are cubes of side 3.2.
            brick.transform.localScale = name == "Brick_big" ? new Vector3(10.7f, 3.2f, 10.7f) : Vector3.one * 3.2f;
            // Bricks are kinematic and without gravity, so balls can hit them without pushing them
            // away.
            brick.GetComponent<Rigidbody>().isKinematic = true;
            brick.GetComponent<Rigidbody>().useGravity = false;
            brick.GetComponent<Brick>().healthText = Obj("healthText", brick.transform, typeof(TextMesh)).GetComponent<TextMesh>();
            brick.GetComponent<Brick>().healthText.transform.localPosition = new Vector3(0, 0.6f, 0);
            brick.GetComponent<Brick>().brickShadow = shadow;
        }
        GameObject battleBrick = Obj("BattleBrick", holder, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(BattleBrick));
        battleBrick.transform.localScale = Vector3.one * 3.2f;
        // The battle brick uses the same shadow object for both of its shadow fields.
        FillBlanks(battleBrick.GetComponent<BattleBrick>());
        battleBrick.GetComponent<BattleBrick>().brickShadow = shadow;
        battleBrick.GetComponent<BattleBrick>().brickShadow2 = shadow;

        GameObject package = Obj("FortPackage", holder, typeof(BoxCollider), typeof(FortPackage));
        package.GetComponent<BoxCollider>().size = Vector3.one * 2;
        GameObject bigPackage = Obj("FortPackage_big", holder, typeof(BoxCollider), typeof(BigPackage));
        bigPackage.GetComponent<BoxCollider>().size = Vector3.one * 2;
        GameObject fullAlarm = Obj("FullAlarm", holder);
        // The full-storage alarm prefab has a visible child named alarm.
        Obj("alarm", fullAlarm.transform, typeof(MeshRenderer));
        Obj("BuyAlarm", holder, typeof(MeshRenderer));
        Obj("Aim", holder, typeof(MeshRenderer));
        Obj("FlyGold", holder);
        Obj("sprite", holder.Find("FlyGold"), typeof(SpriteRenderer));
        UI("FlyStar", holder, 0, 0, typeof(Image));
        // The tip prefab is an image with a Text child.
        Add<Text>("Text", UI("Tip", holder, 0, 0, typeof(Image)).transform);
        Obj("DestroyPS", holder, typeof(ParticleSystem));
        Obj("AtkPS", holder, typeof(ParticleSystem));
        Obj("Line", holder, typeof(TrailRenderer));
        Obj("Audio", holder, typeof(AudioSource));
        // The circle prefab's BattleCircle points at the Image on its own object.
        UI("Circle", holder, 0, 0, typeof(Image), typeof(BattleCircle)).GetComponent<BattleCircle>().image = holder.Find("Circle").GetComponent<Image>();
        foreach (string name in LeagueNames)
        {
            UI(name, holder, 0, 0, typeof(Image));
        }
        BattleCell(holder);
        MergePopPrefab(holder);
        Obj("Timer", holder, typeof(Timer));

        // The persistent managers InstanceCreator copies
        Obj("TTADManager", holder, typeof(TTADManager));
        Obj("AdMobManager", holder, typeof(AdMobManager));
        Obj("AdjustManager", holder, typeof(AdjustManager));
        AudioManager audio = Add<AudioManager>("AudioManager", holder);
        // Twelve clip names, each loaded through Art into the same index of audio.clips.
        string[] clips = { "atk", "atk2", "boomb", "brick", "getPiggyAudio", "menu", "mergeFortAudio", "mergeFortMaxAudio", "openPiggyAudio", "package", "shootAudio", "shootAudio2" };
        audio.clips = new AudioClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            audio.clips[i] = Art<AudioClip>(clips[i]);
        }
        EasyObjectPool pool = Add<EasyObjectPool>("EasyObjectPool", holder);
        // FortLevels + 6 entries: ball1 to ball50 at indices 0 to 49, then six more pools at 50 to
        // 55.
        pool.poolInfo = new PoolInfo[FortLevels + 6];
        for (int i = 0; i < FortLevels; i++)
        {
            // Every level's ball pool uses the same Ball prefab and holds two objects.
            pool.poolInfo[i] = new PoolInfo { poolName = "ball" + (i + 1), prefab = ball, poolSize = 2 };
        }
        // The brick pool uses the normal brick prefab and holds 40 objects.
        pool.poolInfo[FortLevels] = new PoolInfo { poolName = "Brick", prefab = holder.Find("Brick_normal").gameObject, poolSize = 40 };
        pool.poolInfo[FortLevels + 1] = new PoolInfo { poolName = "DestroyPS", prefab = holder.Find("DestroyPS").gameObject, poolSize = 5 };
        pool.poolInfo[FortLevels + 2] = new PoolInfo { poolName = "AtkPS", prefab = holder.Find("AtkPS").gameObject, poolSize = 5 };
        pool.poolInfo[FortLevels + 3] = new PoolInfo { poolName = "circle", prefab = holder.Find("Circle").gameObject, poolSize = 2 };
        pool.poolInfo[FortLevels + 4] = new PoolInfo { poolName = "line", prefab = holder.Find("Line").gameObject, poolSize = 5 };
        pool.poolInfo[FortLevels + 5] = new PoolInfo { poolName = "audio", prefab = holder.Find("Audio").gameObject, poolSize = 5 };
        return holder;
    }

    static void BattleCell(Transform holder)
    {
        // A rank list row with four texts and three markers that start hidden.
        GameObject cell = UI("BattleCell", holder, 0, 0);
        foreach (string name in new[] { "name", "integral", "power", "rank" })
        {
            Add<Text>(name, cell.transform);
        }
        foreach (string name in new[] { "jin", "yin", "tong" })
        {
            UI(name, cell.transform, 0, 0).SetActive(false);
        }
    }

    static void MergePopPrefab(Transform holder)
    {
        MergePop pop = UI("MergePop", holder, 0, 0, typeof(MergePop)).GetComponent<MergePop>();
        // The merge popup's image, name, and rate and attack bars are set directly, and its back
        // button starts hidden.
        pop.FortImage = UI("FortImage", pop.transform, 0, 0, typeof(Image));
        pop.mergeName = Add<Text>("mergeName", pop.transform).transform;
        pop.rate = Add<Slider>("rate", pop.transform).transform;
        pop.atk = Add<Slider>("atk", pop.transform).transform;
        pop.backBtn = UI("backBtn", pop.transform, 0, -400, typeof(Image), typeof(Button));
        pop.backBtn.SetActive(false);
        FillBlanks(pop);
        // Wire runs after FillBlanks because adBtn is not assigned anywhere above.
        Wire(pop.adBtn, pop.OnAdBtn);
    }

    /// <summary>
    /// The fort shop: rows are copied from the "fort" prefab per level, the attack and discount
    /// cards from "vip"; both built as ShopManager and ShopChange look them up.
    /// </summary>
    static void Shop(GameObject shop, Transform canvas)
    {
        ShopManager manager = shop.GetComponent<ShopManager>();
        ShopChange change = shop.GetComponent<ShopChange>();
        Transform holder = Prefabs();
        manager.fortSprite = new Sprite[FortLevels];
        manager.fortModel = new GameObject[FortLevels];
        for (int i = 0; i < FortLevels; i++)
        {
            // Both arrays are indexed by level minus one, so index 0 holds fort1 and Model1.
            manager.fortSprite[i] = Art<Sprite>("fort" + (i + 1));
            manager.fortModel[i] = Asset("Model" + (i + 1));
        }
        // Rows are made once into the holder, and later builds reuse them.
        if (holder.Find("FortRow") == null)
        {
            GameObject row = UI("FortRow", holder, 0, 0, typeof(FortPurchase), typeof(ListName));
            UI("sprite", row.transform, -250, 0, typeof(Image));
            foreach (string name in new[] { "name", "RATE", "ATK", "level" })
            {
                Add<Text>(name, row.transform);
            }
            foreach (string name in new[] { "rate", "atk" })
            {
                UI("Fill Area", Add<Slider>(name, row.transform).transform, 0, 0);
            }
            FortPurchase purchase = row.GetComponent<FortPurchase>();
            // The purchase and star buttons each hold a price Text. All four button objects share
            // x 250, on the right of the row.
            Add<Text>("price", Btn("button", row.transform, 250, 0, purchase.OnPurchaseBtn).transform);
            Btn("AdBtn", row.transform, 250, 0, purchase.OnFreeBtn);
            UI("lockBtn", row.transform, 250, 0, typeof(Image));
            Add<Text>("price", Btn("StarBtn", row.transform, 250, 0, purchase.OnStarBtn).transform);
            UI("bg2", row.transform, 0, 0, typeof(Image));

            GameObject vip = UI("VipRow", holder, 0, 0, typeof(ListName));
            Add<Text>("name", UI("sprite", vip.transform, -250, 0, typeof(Image)).transform);
            foreach (string name in new[] { "English", "English_Atk", "Chinese", "Chinese_Atk" })
            {
                Add<Text>("percent", UI(name, vip.transform, 0, 0).transform);
            }
            Add<Text>("price", UI("button", vip.transform, 250, 0, typeof(Image), typeof(Button)).transform);
            UI("owned", vip.transform, 250, 0);
            UI("lockBtn", vip.transform, 250, 0);
        }
        manager.fort = Asset("FortRow");
        change.vip = Asset("VipRow");
        // fortView holds fortParent, where the fort rows go. otherView, which starts hidden, holds
        // vipParent.
        change.fortView = UI("fortView", shop.transform, 0, 0);
        manager.fortParent = UI("fortParent", change.fortView.transform, 0, 0).transform;
        change.otherView = UI("otherView", shop.transform, 0, 0);
        change.vipParent = UI("vipParent", change.otherView.transform, 0, 0);
        change.otherView.SetActive(false);
        // commonStar sits on the canvas, not in the shop, so the star count can show above other
        // popups. Diamond reads its star Text. It starts hidden.
        manager.commonStar = UI("commonStar", canvas, 0, 600, typeof(StarAnima));
        UI("icon", manager.commonStar.transform, -30, 0, typeof(Image));
        Add<Text>("star", manager.commonStar.transform);
        manager.commonStar.SetActive(false);
        FillBlanks(manager);
        FillBlanks(change);
    }
}
