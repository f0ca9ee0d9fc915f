using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The challenge scene (job 24), built as the engine would load it. The board "Challenge" holds
/// the 50 cells (copied from "ChallengeCell" at its Start) and slides away while a level plays.
/// A level is a prefab per cell: a column of bricks at z 0 and behind, marching (Move_Challenge)
/// towards the fail line at z 27, and at z 36 a tank of the cell's fort level, turned 15 degrees
/// off the column so that its shots miss until the player aims. Walls "left" and "right" (as seen
/// from the camera) and a far wall send shots back.
/// </summary>
public static partial class Scenes
{
    public const int ChallengeLevels = 50;

    static partial void RegisterChallenge3D()
    {
        EngineHost.RegisterScene("Challenge3D", BuildChallenge3D);
    }

    public static void BuildChallenge3D()
    {
        ChallengePrefabs();

        GameObject cam = MainCamera();
        Transform canvas = Canvas();

        // The field
        GameObject ballParent = Obj("BallParent", null);
        Box("Floor", null, new Vector3(0, -0.5f, -5), new Vector3(40, 1, 120), false).tag = "floor";
        Box("left", null, new Vector3(17, 5, -5), new Vector3(1, 10, 120), false);
        Box("right", null, new Vector3(-17, 5, -5), new Vector3(1, 10, 120), false);
        Box("far", null, new Vector3(0, 5, -45), new Vector3(40, 10, 1), false);
        Box("DestroyTriiger_Challenge", null, new Vector3(0, SlotY, 27), new Vector3(40, 4, 1), true).AddComponent<DestroyTriiger_Challenge>();
        Box("AlarmTrigger_Challenge", null, new Vector3(0, SlotY, 15), new Vector3(40, 4, 1), true).AddComponent<AlarmTrigger_Challenge>();
        Alarm alarm = Add<Alarm>("Alarm", null);
        alarm.transform.position = new Vector3(0, 0.1f, 27);
        FillBlanks(alarm);
        Obj("BrickMesh", null, typeof(BrickMesh)).transform.position = new Vector3(0, SlotY, 32);
        Obj("BattleTargeting", null, typeof(BattleTargeting));
        Add<ScrollView3D>("ScrollView3D", null).cameraTrans = cam.transform;
        FillBlanks(Add<PSManager>("PSManager", null));

        // The screen: stars, aim band, fade mask, home, progress bar, tips
        Diamond diamond = Add<Diamond>("Diamond", canvas);
        diamond.transform.localPosition = new Vector3(200, 600, 0);
        FillBlanks(diamond);
        FlyDiamond fly = Add<FlyDiamond>("FlyDiamond", null);
        fly.flyGold = Asset("FlyGold").transform;
        fly.flyStar = Asset("FlyStar").transform;
        fly.StarPos = diamond.diamond.transform;
        FillBlanks(fly);
        TargetingSelf targeting = UI("TargetingSelf", canvas, 0, 100, typeof(Image), typeof(TargetingSelf)).GetComponent<TargetingSelf>();
        targeting.aim = Asset("Aim");
        Transform band = Obj("AimBand", null).transform;
        targeting.down = Obj("down", band).transform;
        targeting.down.position = new Vector3(0, SlotY, 30);
        targeting.up = Obj("up", band).transform;
        targeting.up.position = new Vector3(0, SlotY, -30);
        targeting.gameObject.SetActive(false);
        TipPop tipPop = Add<TipPop>("TipPop", canvas);
        tipPop.tip = Asset("Tip");
        FillBlanks(tipPop);

        Challenge challenge = Add<Challenge>("Challenge", null);
        challenge.plantform = challenge.transform;
        challenge.challengeCell = Asset("ChallengeCell");
        challenge.firstCellPos = Obj("firstCellPos", challenge.transform).transform;
        challenge.firstCellPos.position = new Vector3(10.8f, 0, 5);
        challenge.challenges = new GameObject[ChallengeLevels];
        challenge.fortModels = new GameObject[ChallengeLevels];
        for (int i = 0; i < ChallengeLevels; i++)
        {
            challenge.challenges[i] = Asset("Level" + (i + 1));
            challenge.fortModels[i] = Asset("Model" + (i + 1));
        }
        foreach (string text in new[] { "retry", "passText", "starText" })
        {
            typeof(Challenge).GetField(text).SetValue(challenge, Obj(text, challenge.transform, typeof(TextMesh)).GetComponent<TextMesh>());
        }
        challenge.RetryPop = Asset("RetryPop");
        challenge.FailPop = Asset("FailPop");
        challenge.PassPop = Asset("PassPop");
        challenge.ballParent = ballParent.transform;
        challenge.generatePos = Obj("generatePos", null).transform;
        challenge.generatePos.position = new Vector3(0, SlotY, 30);
        challenge.mask = Add<Image>("mask", canvas);
        challenge.mask.color = new Color(0, 0, 0, 0);
        ChallengeSlider slider = UI("ChallengeSlider", canvas, 0, 500, typeof(ChallengeSlider)).GetComponent<ChallengeSlider>();
        slider.fg = UI("fg", slider.transform, 0, 0, typeof(Image)).transform;
        slider.points = new GameObject[5];
        for (int i = 0; i < slider.points.Length; i++)
        {
            slider.points[i] = UI("point" + i, slider.transform, -300 + 150 * i, 0, typeof(Image));
        }
        // Shown in a level (the aim band), hidden in it (home, the bar)
        challenge.hideGO = new[] { targeting.gameObject };
        challenge.showGO = new[] { Btn("home", canvas, -300, 600, challenge.OnHomeBtn).gameObject, slider.gameObject };
    }

    /// <summary>
    /// The main screen's way in: the entry (PSManager.challengeBtn, shown from fort level 10) opens
    /// ChallengePop; its panel's play button leaves for the challenge (LevelMode), its close button
    /// brings LevelMode's tip back 20 s later while tries are left.
    /// </summary>
    static void ChallengeEntry(Transform canvas, PSManager ps)
    {
        ChallengePop pop = Popup<ChallengePop>(canvas, "challenge", out GameObject panel);
        pop.transform.localPosition = new Vector3(300, 300, 0);
        ps.challengeBtn = pop.gameObject;
        LevelMode mode = pop.gameObject.AddComponent<LevelMode>();
        mode.tip = UI("tip", pop.transform, 40, 40, typeof(Text), typeof(ChallengeTip));
        mode.tip.GetComponent<Text>().text = "!";
        mode.tip.SetActive(false);
        Btn("btn", pop.transform, 0, 0, pop.OpenChallenge);
        Btn("play", panel.transform, 0, -200, mode.OnPlayBtn);
        Button close = Btn("close", panel.transform, 300, 400, pop.CloseChallenge);
        Wire(close, mode.CheckChallengeAfter);
    }

    /// <summary>
    /// The challenge's prefabs, made once: the cell, the popups, the ball and the 50 levels.
    /// </summary>
    static void ChallengePrefabs()
    {
        Transform holder = IdlePrefabs();
        if (holder.Find("ChallengeCell") != null)
        {
            return;
        }
        // A cell: the cheat picker on the whole cell, the level's tap on its open state
        GameObject cell = Box("ChallengeCell", holder, Vector3.zero, new Vector3(5, 1, 5), true);
        cell.AddComponent<ChallengeCheat>();
        GameObject normal = Box("normal", cell.transform, Vector3.zero, new Vector3(4, 2, 4), true);
        normal.AddComponent<ChallengeLv>();
        Obj("tank", normal.transform);
        Obj("unlock", cell.transform, typeof(MeshRenderer)).SetActive(false);
        GameObject owner = Obj("owner", cell.transform);
        Obj("tank", owner.transform);
        owner.SetActive(false);

        foreach (string pop in new[] { "PassPop/yes/double", "FailPop/yes", "RetryPop/yes/no" })
        {
            string[] names = pop.Split('/');
            GameObject go = UI(names[0], holder, 0, 0, typeof(Image));
            for (int i = 1; i < names.Length; i++)
            {
                UI(names[i], go.transform, -150 + 300 * (i - 1), -200, typeof(Image), typeof(Button));
            }
        }

        GameObject ball = Obj("BallCha", holder, typeof(Rigidbody), typeof(SphereCollider), typeof(BallAtk));
        ball.layer = 9;
        ball.transform.localScale = Vector3.one * 0.5f;
        ball.GetComponent<Rigidbody>().mass = 0.2f;
        ball.GetComponent<Rigidbody>().useGravity = false;

        for (int n = 1; n <= ChallengeLevels; n++)
        {
            // The tank is the cell's fort; the bricks take it about 10 s of hits (a shot every
            // shootRate plus a frame), the march to the line about 25 s.
            ShootBall3D fort = Asset("Fort" + n).GetComponent<TankMerge3D>().shootBall;
            int count = 3 + (n - 1) / 10;
            float health = Mathf.CeilToInt(10 * fort.shootAtack / (fort.shootRate + 1 / 60f) / count);
            GameObject level = Obj("Level" + n, holder);
            Move_Challenge move = level.AddComponent<Move_Challenge>();
            move.speed = 0.5f;
            move.brick = Obj("Bricks", level.transform).transform;
            for (int i = 0; i < count; i++)
            {
                GameObject brick = Obj("Brick_normal", move.brick, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(Brick_Challenge));
                brick.tag = "Brick";
                brick.transform.position = new Vector3(0, SlotY, -4 * i);
                brick.transform.localScale = Vector3.one * 3.2f;
                brick.GetComponent<Rigidbody>().isKinematic = true;
                brick.GetComponent<Rigidbody>().useGravity = false;
                brick.GetComponent<Brick_Challenge>().healthInt = health;
                brick.GetComponent<Brick_Challenge>().brickShadow = Asset("BrickShadow");
                Obj("health", brick.transform, typeof(TextMesh));
            }
            // The level's ground behind the column, also tagged "Brick" (the pass check leaves room for it).
            GameObject ground = Obj("ground", move.brick, typeof(Brick_Challenge));
            ground.tag = "Brick";
            ground.transform.position = new Vector3(0, 0, -4 * count);
            Obj("health", ground.transform, typeof(TextMesh));
            // As on the main screen: the tank (aimed by TankController_Cha) turns its back to the
            // target, its gun faces it and shoots from generatePos, which faces back again.
            Transform tank = Obj("tank", level.transform, typeof(TankController_Cha)).transform;
            tank.position = new Vector3(0, SlotY, 36);
            tank.rotation = Quaternion.Euler(0, -15, 0);
            ShootBall3D shoot = Obj("RealTank", tank, typeof(MeshRenderer), typeof(ShootBall3D)).GetComponent<ShootBall3D>();
            shoot.tag = "fort";
            shoot.transform.localRotation = Quaternion.Euler(0, 180, 0);
            Transform generate = Obj("generatePos", shoot.transform).transform;
            generate.localPosition = new Vector3(0, 0, 2);
            generate.localRotation = Quaternion.Euler(0, 180, 0);
            Obj("generatePos2", shoot.transform).transform.localPosition = new Vector3(0.6f, 0, 2);
            shoot.fortLv = n;
            shoot.shootAtack = fort.shootAtack;
            shoot.shootRate = fort.shootRate;
            shoot.ball = ball;
            shoot.shootSwitch = true;
        }
    }
}
