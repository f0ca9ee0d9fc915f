/*
 * Drives the tutorial steps. Each step pairs a finger object, a target RectTransform and a public
 * flag. Starting a step shows its finger and the one shared guideMask, aims the mask at the target
 * through the cached Guide component, and raises the flag. The matching Stop method hides them
 * again and clears the flag. Other scripts reach the class through the static Instance, call a
 * step's start method and later its Stop method, and can read the flags to see which step is
 * running. Start launches the buy step on a first run.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideManager : MonoBehaviour
{
    /// <summary>
    /// Each finger is switched on and off as a whole by its step's start and Stop methods. The buy,
    /// merge, drag and trash fingers also have a child component whose ReMove is called when the
    /// step starts.
    /// </summary>
    public GameObject buyFinger;
    public GameObject mergeFinger;
    public GameObject dragFinger;
    public GameObject trashFinger;
    public GameObject autoFinger;
    public GameObject aimFinger;
    public GameObject speedUpFinger;
    public GameObject ufoFinger;
    public GameObject menuFinger;
    public GameObject ChallengeFinger;
    public GameObject turntableFinger;
    public GameObject homeFinger;
    public GameObject rankFinger;
    public GameObject bankFinger;
    public GameObject battleFinger;

    /// <summary>
    /// These are the targets the mask is aimed at. The buy, merge, auto and speed-up rects also
    /// decide where their fingers sit at startup.
    /// </summary>
    public RectTransform rectBuy;
    public RectTransform rectMerge;
    public RectTransform rectDrag;
    public RectTransform rectTrash;
    public RectTransform rectAuto;
    public RectTransform rectAim;
    public RectTransform rectSpeedUp;
    public RectTransform rectUfo;
    public RectTransform rectMenu;
    public RectTransform rectChallenge;
    public RectTransform rectTurntable;
    public RectTransform rectHome;
    public RectTransform rectRank;
    public RectTransform rectBank;
    public RectTransform rectBattle;

    /// <summary>
    /// One mask serves every step, so any Stop method hides it, even while another step's flag is
    /// still raised.
    /// </summary>
    public GameObject guideMask;
    [HideInInspector] public Transform dragStart;
    [HideInInspector] public Transform dragEnd;
    [HideInInspector] public Transform draggStart;
    [HideInInspector] public Transform trashStart;

    /// <summary>
    /// Each flag is true only between its step's start and Stop calls. HomeGuide and StopHomeGuide
    /// change none of them.
    /// </summary>
    [HideInInspector] public bool buyGuiding;
    [HideInInspector] public bool mergeGuiding;
    [HideInInspector] public bool dragGuiding;
    [HideInInspector] public bool trashGuiding;
    [HideInInspector] public bool aimGuiding;
    [HideInInspector] public bool ufoGuiding;
    [HideInInspector] public bool speedupGuiding;
    [HideInInspector] public bool automergeGuiding;
    [HideInInspector] public bool challengeGuiding;
    [HideInInspector] public bool rankupGuiding;
    [HideInInspector] public bool turntableGuiding;
    [HideInInspector] public bool bankGuiding;
    [HideInInspector] public bool starGuiding;
    [HideInInspector] public bool menuGuiding;
    [HideInInspector] public bool battleGuiding;

    /// <summary>
    /// Raised and cleared only by the buy step, always together with buyGuiding.
    /// </summary>
    [HideInInspector] public bool buying;
    /// <summary>
    /// Cached from guideMask in Awake so each step can retarget the mask directly.
    /// </summary>
    private Guide guideInstance;

    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their Start. If several GuideManager
    /// objects exist, the last one to wake replaces the others.
    /// </summary>
    private static GuideManager instance;

    public static GuideManager Instance
    {
        get
        {
            return instance;
        }
    }
    private void Awake()
    {
        instance = this;
        // Needs guideMask assigned in the scene, with a Guide component on it, before this object
        // wakes.
        guideInstance = guideMask.GetComponent<Guide>();
    }
    void Start()
    {
        // The fingers are placed before the buy step below can show one of them.
        InitFingerPos();
        // GetInt returns the default 0 when the key is missing, so a fresh install starts the buy
        // step. This class never writes the key.
        if (PlayerPrefs.GetInt("BuyGuide",0)==0)
        {
            BuyGuide();
        }
        
    }

    /// <summary>
    /// Moves four fingers onto the world positions of their target rects. The other fingers keep
    /// the positions they have in the scene.
    /// </summary>
    private void InitFingerPos()
    {
        buyFinger.transform.position = rectBuy.position;
        mergeFinger.transform.position = rectMerge.position;
        autoFinger.transform.position = rectAuto.position;
        speedUpFinger.transform.position = rectSpeedUp.position;

    }

    public void BuyGuide()
    {
        buyFinger.SetActive(true);
        // Activating the finger first matters, because GetComponentInChildren skips inactive
        // objects by default and would return nothing on a hidden finger.
        buyFinger.GetComponentInChildren<BuyFinger>().ReMove();
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectBuy);
        buying = true;
        buyGuiding = true;
    }
    public void StopBuyGuide()
    {
        buyFinger.SetActive(false);
        guideMask.SetActive(false);
        buyGuiding = false;
        buying = false;
    }
    public void MergeGuide()
    {
        // The mask, target and flag are all set before ReMove. If ReMove ends the step at once,
        // its stop then leaves the mask hidden and the flag false, instead of these lines showing
        // them again afterwards.
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectMerge);
        mergeFinger.SetActive(true);
        mergeGuiding = true;
        // Last: with no forts to point at, the finger ends the step at once.
        mergeFinger.GetComponentInChildren<MergeFinger>().ReMove();
    }
    public void StopMergeGuide()
    {
        mergeFinger.SetActive(false);
        guideMask.SetActive(false);
        mergeGuiding = false;
    }
    public void DragGuide()
    {
        dragFinger.SetActive(true);
        // As in BuyGuide, the finger is activated before its DragFinger component is looked up.
        dragFinger.GetComponentInChildren<DragFinger>().ReMove();
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectDrag);
        dragGuiding = true;
    }
    public void StopDragGuide()
    {
        dragFinger.SetActive(false);
        guideMask.SetActive(false);
        dragGuiding = false;
    }
    public void TrashGuide()
    {
        trashFinger.SetActive(true);
        trashFinger.GetComponentInChildren<TrashFinger>().ReMove();
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectTrash);
        trashGuiding = true;
        // From this step on, each start method also calls ResetDragFort on the FortGenerate3D
        // singleton, so that singleton must exist whenever a step starts.
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopTrashGuide()
    {
        trashFinger.SetActive(false);
        guideMask.SetActive(false);
        trashGuiding = false;
    }
    /// <summary>
    /// No ReMove call here. The auto, aim, speed-up and later fingers are only shown and hidden.
    /// </summary>
    public void AutoGuide()
    {
        autoFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectAuto);
        automergeGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopAutoGuide()
    {
        autoFinger.SetActive(false);
        guideMask.SetActive(false);
        automergeGuiding = false;
    }
    public void AimGuide()
    {
        aimFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectAim);
        aimGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopAimGuide()
    {
        aimFinger.SetActive(false);
        guideMask.SetActive(false);
        aimGuiding = false;
    }
    public void SpeedUpGuide()
    {
        speedUpFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectSpeedUp);
        speedupGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopSpeedUpGuide()
    {
        speedUpFinger.SetActive(false);
        guideMask.SetActive(false);
        speedupGuiding = false;
    }
    public void UFOGuide()
    {
        ufoFinger.SetActive(true);
        // Unlike the other targets, the UFO target object is itself switched on for this step and
        // off again in StopUFOGuide.
        rectUfo.gameObject.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectUfo);
        ufoGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopUFOGuide()
    {
        ufoFinger.SetActive(false);
        rectUfo.gameObject.SetActive(false);
        guideMask.SetActive(false);
        ufoGuiding = false;
    }
    public void MenuGuide()
    {
        menuFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectMenu);
        menuGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopMenuGuide()
    {
        menuFinger.SetActive(false);
        guideMask.SetActive(false);
        menuGuiding = false;
    }
    public void ChallengeGuide()
    {
        ChallengeFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectChallenge);
        challengeGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopChallengeGuide()
    {
        ChallengeFinger.SetActive(false);
        guideMask.SetActive(false);
        challengeGuiding = false;
    }
    public void TurntableGuide()
    {
        turntableFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectTurntable);
        turntableGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopTurntableGuide()
    {
        turntableFinger.SetActive(false);
        guideMask.SetActive(false);
        turntableGuiding = false;
    }
    public void HomeGuide()
    {
        // This step raises no flag, so other code cannot learn from this class that it is running.
        homeFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectHome);
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopHomeGuide()
    {
        homeFinger.SetActive(false);
        guideMask.SetActive(false);
    }
    public void RankGuide()
    {
        rankFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectRank);
        rankupGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopRankGuide()
    {
        rankFinger.SetActive(false);
        guideMask.SetActive(false);
        rankupGuiding = false;
    }
    public void BankGuide()
    {
        bankFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectBank);
        bankGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopBankGuide()
    {
        bankFinger.SetActive(false);
        guideMask.SetActive(false);
        bankGuiding = false;
    }
    public void BattleGuide()
    {
        battleFinger.SetActive(true);
        guideMask.SetActive(true);
        guideInstance.SetTarget(rectBattle);
        battleGuiding = true;
        FortGenerate3D.Instance.ResetDragFort();
    }
    public void StopBattleGuide()
    {
        battleFinger.SetActive(false);
        guideMask.SetActive(false);
        battleGuiding = false;
    }
}
