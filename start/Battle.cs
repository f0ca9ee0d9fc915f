using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The battle (job 23), wired on the objects the core made: popup, matching, the start, the
/// arena, settle, gauntlet and rank list. The arena lies beside the main field (x 50), out of the
/// main forts' fire: the player's forts at z 36 as on the main slots, the end line at z 27 and the
/// alarm line at z 15; the bricks drop at z -13.5, 40.5 from each end line (the PK bars' full
/// length); the rival's end line at z -54, its alarm line at z -42, its forts at z -63.
/// </summary>
public static partial class Scenes
{
    const float ArenaX = 50;

    static partial void WireBattle(Transform canvas)
    {
        Battle battle = canvas.Find("Battle").GetComponent<Battle>();
        Transform window = battle.battle;
        GameObject entry = battle.transform.Find("battle").gameObject;
        Wire(entry.GetComponent<Button>(), battle.OpenBattle);

        // The popup: enter, close, rank list; matching with its cancel
        battle.enterBattleBtn.transform.SetParent(window, false);
        battle.enterBattleBtn.AddComponent<Image>();
        Wire(battle.enterBattleBtn.AddComponent<Button>(), battle.EnterBattle);
        battle.enterBattleBtn.SetActive(true);
        Btn("closeBtn", window, 300, 400, battle.CloseBattle);
        BattleRank rank = canvas.Find("BattleRank").GetComponent<BattleRank>();
        Toggle(UI("rankBtn", window, 0, -300), rank.gameObject, true);
        Toggle(UI("closeBtn", rank.transform, 300, 500), rank.gameObject, false);
        Btn("cancelBtn", battle.match.transform, 0, -200, battle.CancelBattle);

        // The battle entry is also what the first battle unlocks; the challenge entry hides in battle.
        battle.battleUI = entry;
        battle.battleUnlock = entry;
        battle.challengeUI = canvas.Find("ChallengePop").gameObject;
        battle.lineParent = Commands.Find("LineGold").GetComponent<LineGold>().lineParent;

        // The start: the versus screen, then both sides fire and the bricks drop.
        GameObject battleUI = canvas.Find("BattleUI").gameObject;
        battle.startAnima.transform.SetParent(canvas, false);
        battle.startAnima.AddComponent<BattleStartClip>();
        foreach (Text text in new[] { battle.myNameText, battle.ioNameText, battle.ioIntegral, battle.ioPower })
        {
            text.transform.SetParent(battle.startAnima.transform, false);
        }
        battle.ioNameText2.transform.SetParent(battleUI.transform, false);
        battle.aimArea = battleUI.transform.Find("BattleTargetingSelf").gameObject;
        battle.aimArea.SetActive(false);

        // The arena
        GameObject fortGO = Commands.Find("BattleFort");
        fortGO.transform.position = new Vector3(ArenaX, 0, 0);
        foreach (Transform io in fortGO.GetComponent<BattleFort>().ioPlantform)
        {
            io.position = new Vector3(io.position.x, SlotY, -63);
        }
        GameObject field = Commands.Find("BattleField");
        field.transform.position = new Vector3(ArenaX, 0, 0);
        Box("BattleFloor", field.transform, new Vector3(ArenaX, -0.5f, -14), new Vector3(40, 1, 120), false).tag = "floor";
        Box("IOAlarmTrigger", field.transform, new Vector3(ArenaX, SlotY, -42), new Vector3(40, 4, 1), true).AddComponent<BattleAlarmTrigger>();
        Box("IOEndTrigger", field.transform, new Vector3(ArenaX, SlotY, -54), new Vector3(40, 4, 1), true).AddComponent<BattleEndTrigger>();
        // Marching bricks have no body left: the lines carry one, so their triggers fire.
        foreach (Collider line in field.GetComponentsInChildren<Collider>(true))
        {
            if (line.isTrigger)
            {
                line.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            }
        }
        PKSlider pk = battleUI.GetComponent<PKSlider>();
        Place(battle.alarmPos, field, 15);
        Place(battle.ioAlarmPos, field, -42);
        Place(pk.downPos, field, 27);
        Place(pk.topPos, field, -54);
        battle.battleGOs = new[] { fortGO, field, battleUI };
        fortGO.SetActive(false);

        // Bricks drop from 31 above the floor line (BattleBrick lands them 31 lower) and pass
        // through each other.
        Commands.Find("BattleBrickGenerate").transform.position = new Vector3(ArenaX, SlotY + 31, -13.5f);
        Asset("BattleBrick").layer = 8;
        Physics.IgnoreLayerCollision(8, 8);

        // Settle: its confirm; the mask covers the screen while the field changes back.
        BattleSettle settle = battle.settlePop.GetComponent<BattleSettle>();
        Btn("sureBtn", settle.transform, 0, -300, settle.OnSureBtn);
        settle.mask.transform.SetParent(canvas, false);
        BettleSettleMask mask = settle.mask.GetComponent<BettleSettleMask>();
        mask.battle = entry;
        mask.battleUnlock = entry;

        // The gauntlet: its button on the screen, accept and decline in the invitation
        Gauntlet gauntlet = canvas.Find("Gauntlet").GetComponent<Gauntlet>();
        gauntlet.gauntletBtn.AddComponent<Image>();
        Wire(gauntlet.gauntletBtn.AddComponent<Button>(), gauntlet.OpenGauntlet);
        Btn("sureBtn", gauntlet.gauntletPop.transform, -150, -200, gauntlet.OnSureBtn);
        Btn("cancelBtn", gauntlet.gauntletPop.transform, 150, -200, gauntlet.OnCancelBtn);
        gauntlet.battle = entry;
        gauntlet.battleUnlock = entry;
    }

    /// <summary>
    /// A button that shows or hides target (the inspector's GameObject.SetActive call).
    /// </summary>
    static void Toggle(GameObject button, GameObject target, bool show)
    {
        button.AddComponent<Image>();
        button.AddComponent<Button>().onClick.AddListener(() => target.SetActive(show));
    }

    /// <summary>
    /// A line marker of the arena at depth z.
    /// </summary>
    static void Place(Transform marker, GameObject field, float z)
    {
        marker.SetParent(field.transform, false);
        marker.position = new Vector3(ArenaX, SlotY, z);
    }
}

/// <summary>
/// Stands for the start animation's clip (art this scene does not have): at its end the event
/// starts both sides' fire and the bricks and shows the tap area.
/// </summary>
public class BattleStartClip : MonoBehaviour
{
    void OnEnable()
    {
        Invoke("End", 2);
    }

    void End()
    {
        BattleFort.Instance.StartShoot();
        BattleBrickGenerate.Instance.GenerateBrick();
        Battle.Instance.aimArea.SetActive(true);
        gameObject.SetActive(false);
    }
}
