/*
 * Drives a 3D level-select board and the start and end of each challenge level. On Start it reads
 * saved progress from PlayerPrefs, builds a grid of level cells and shows each one as passed,
 * playable or locked. A cell tap (handled in ChallengeLv or ChallengeCheat) fades a mask. The
 * mask's MaskFinish event destroys the old level, spawns the chosen one, slides the platform away
 * and starts a coroutine that draws a two-segment aim line with one bounce. ResetPlantform or its
 * delayed form brings the board back, refreshes the cells and stops that coroutine.
 * PassChallengeLv raises the saved unlock level and grants stars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Challenge : MonoBehaviour
{
    public GameObject RetryPop;
    public GameObject FailPop;
    public GameObject PassPop;
    public TextMesh retry;
    public TextMesh passText;
    public TextMesh starText;
    public GameObject[] challenges;
    private int[] starRewards;
    public Transform plantform;
    /// <summary>
    /// Captured in Start before anything moves the platform. RemovePlantform moves away from it,
    /// and both reset methods move back to it.
    /// </summary>
    private Vector3 plantformPos;
    [HideInInspector]public bool gameover;
    [HideInInspector]public bool targeting_self;
    [HideInInspector] public GameObject challengeScene;
    public Transform ballParent;
    public Image mask;

    public Transform generatePos;

    #region CELL
    public GameObject challengeCell;
    public Transform firstCellPos;
    /// <summary>
    /// Indexed by level number minus one and filled by InitCell. Each cell has a normal, an unlock
    /// and an owner child, and UpdateCell leaves exactly one of them active.
    /// </summary>
    private GameObject[] normals;
    private GameObject[] unlocks;
    private GameObject[] owners;
    public GameObject[] fortModels;
    #endregion

    /// <summary>
    /// Activated when a level starts and deactivated on reset, while showGO entries always get the
    /// opposite state.
    /// </summary>
    public GameObject[] hideGO;
    public GameObject[] showGO;
    /// <summary>
    /// Count of open popups. While it is above zero, ChallengeLv and ChallengeCheat ignore cell
    /// taps.
    /// </summary>
    public int popCount;

    private static Challenge instance;
    public static Challenge Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // Assigned in Awake so the cell scripts and any Start method can already reach Instance.
        instance = this;
    }

    private void Start()
    {
        UpdateUI();
        plantformPos = plantform.position;
        InitCell();
        // UpdateCell indexes the arrays InitCell allocates, so it must run after it.
        UpdateCell();
    }

    private void InitCell()
    {
        int _max = challenges.Length;
        normals=new GameObject[_max];
        unlocks = new GameObject[_max];
        owners = new GameObject[_max];
        // The loops fill indices 0 to 49 regardless of array size, so challenges and fortModels
        // need at least 50 entries.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                // Columns step 5.4 along -x and rows step 5.4 along +z. Integer division adds 3
                // extra units per pair of rows, so row 3 sits at z = 16.2 + 3 = 19.2.
                GameObject go = Instantiate(challengeCell,
                    firstCellPos.position+new Vector3(-5.4f*j,0,5.4f*i+i/2*3),
                    Quaternion.identity, transform);
                // Level numbers are 1-based: row 2, column 3 gives 3 + 10 + 1 = 14, which is
                // stored at array index 13.
                go.GetComponentInChildren<ChallengeLv>().lv = (j+i*5) + 1;
                go.GetComponentInChildren<ChallengeCheat>().lv = (j + i * 5) + 1;
                normals[j + i * 5] = go.transform.Find("normal").gameObject;
                unlocks[j + i * 5] = go.transform.Find("unlock").gameObject;
                owners[j + i * 5] = go.transform.Find("owner").gameObject;
                Instantiate(fortModels[j+i*5], go.transform.Find("normal").Find("tank"));
                // Each playable cell shows its level's fort model plus the PSManager Challengelv
                // effect, lowered 2.5 units beneath it.
                Instantiate(PSManager.Instance.Challengelv, go.transform.Find("normal").Find("tank"))
                    .transform.position -= new Vector3(0, 2.5f,0 );
            }
        }
    }

    private void UpdateCell()
    {
        int _max = challenges.Length;
        // Saved values are 1-based, so curLv is the 0-based index of the first unpassed level. For
        // example, maxUnLockLv 4 marks indices 0 to 2 as owned and index 3 as current.
        int curLv = PlayerPrefs.GetInt("maxUnLockLv", 1)-1;
        int fortLv = PlayerPrefs.GetInt("maxFortLv", 1) - 1;
        for (int i = 0; i < curLv; i++)
        {
            normals[i].SetActive(false);
            unlocks[i].SetActive(false);
            owners[i].SetActive(true);
            // The owner model is spawned only once, so repeated refreshes don't stack copies.
            if (owners[i].transform.Find("tank").childCount==0)
            {
                Instantiate(fortModels[i], owners[i].transform.Find("tank"));
            }
        }
        // Every index after the current one is shown locked, and the current index is decided
        // below.
        for (int i = curLv+1; i < _max; i++)
        {
            normals[i].SetActive(false);
            unlocks[i].SetActive(true);
            owners[i].SetActive(false);
        }

        // If the unlocked level is ahead of maxFortLv, the current cell stays locked; otherwise it
        // becomes playable with a looping turntable rotation. Once all 50 are passed there is no
        // current cell.
        if (curLv >= _max)
        {
            return;
        }
        if (curLv>fortLv)
        {
            normals[curLv].SetActive(false);
            unlocks[curLv].SetActive(true);
            owners[curLv].SetActive(false); 
        }
        else
        {
            normals[curLv].SetActive(true);
            unlocks[curLv].SetActive(false);
            owners[curLv].SetActive(false);

            // Earlier refreshes' rotation is killed first, so one infinite tween runs on the transform.
            normals[curLv].transform.Find("tank").DOKill();
            // Swings the tank to -50 degrees on Y over 5 seconds and back again, indefinitely.
            normals[curLv].transform.Find("tank").DORotate(new Vector3(0,-50,0), 5,RotateMode.Fast)
                .SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear);
        }
    }

    //初始化UI文本
    public void UpdateUI()
    {
        InitPassText();
        InitRemainText();
        UpdateStarUI();
    }

    //关卡数量UI
    private void InitPassText()
    {
        // The passed count is maxUnLockLv minus one, shown against a fixed total of 50.
        int amount = PlayerPrefs.GetInt("maxUnLockLv", 1)-1;
        int max = 50;
        passText.text = amount + "/" + max;
    }
    //UI
    public void UpdateStarUI()
    {
        int star = PlayerPrefs.GetInt("star", 0);
        starText.text = star.ToString();

        
    }
    //剩余挑战次数UI
    private void InitRemainText()
    {
        // Defaults to 3 when nothing is saved and is always shown out of 3.
        int retryRemain= PlayerPrefs.GetInt("RemainChallenge", 3);
        retry.text = retryRemain + "/"+3;
    }

    [HideInInspector]
    public int curLv = 1;
    //生成关卡
    public void GenerateChallengeLv(int lv)
    {
        // lv is 1-based, so level 1 spawns challenges[0].
        challengeScene= Instantiate(challenges[lv - 1]);
        gameover = false;
        ClearBall();
        foreach (var item in hideGO)
        {
            item.SetActive(true);
        }
        foreach (var item in showGO)
        {
            item.SetActive(false);
        }
        RemovePlantform();

   
        // Finds the ShootBall3D in the newly spawned level and gives it a fresh LineRenderer for
        // the aim line.
        GameObject tank = FindObjectOfType<ShootBall3D>().gameObject;
        LineRenderer agress = tank.AddComponent<LineRenderer>();
        agress.material = Resources.Load<Material>("LineMat");
        agress.startWidth = .5f;
        agress.endWidth = 0;
        // Three points: the muzzle, the first hit and the end of the bounced ray.
        agress.positionCount = 3;
        agress.textureMode = LineTextureMode.Stretch;
        agress.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        agress.receiveShadows = false;

        // The coroutine runs until ResetPlantform or DelayResetPlantform clears this flag.
        aimLineState = true;
        StartCoroutine(AimLine(tank.transform.Find("generatePos"), agress));
    }

    private bool aimLineState;
    IEnumerator AimLine(Transform initPos,LineRenderer line)
    {
        line.SetPosition(1,initPos.position-initPos.forward*100);
        while (true)
        {
            if (!aimLineState)
            {
                yield break;
            }
            // Point 0 follows the muzzle every frame. The ray fires along -forward, so the aim
            // runs out of the tank's back.
            line.SetPosition(0, initPos.position);
            List<RaycastHit> hitList=new List<RaycastHit>();
            RaycastHit[] hits =
                Physics.RaycastAll(new Ray(initPos.position, -initPos.forward),30);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].transform)
                {
                    string str = hits[i].collider.name;
                    // Only colliders named Brick*, left or right count, within 30 units.
                    if (str.StartsWith("Brick") || str == "left" || str == "right")
                    {
                        hitList.Add(hits[i]);
                    }
                }
            }

            if (hitList.Count > 0)
            {
                // Point 1 is the nearest valid hit. The direction is reflected off that hit's
                // normal and cast 30 more units. Point 2 is the nearest hit of that second ray, or
                // 30 units along the reflection if nothing valid is found.
                RaycastHit neast=GetNearestObj(hitList, initPos.position);
                print(neast.transform.name);
                line.SetPosition(1, neast.point);
                Vector3 nextDir = Vector3.Reflect(-initPos.forward,neast.normal);
                hits =Physics.RaycastAll(new Ray(neast.point, nextDir), 30);
                hitList=new List<RaycastHit>();
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].transform) {
                        string str = hits[i].collider.name;
                        if (str.StartsWith("Brick") || str == "left" || str == "right")
                        {
                            hitList.Add(hits[i]);
                        }
                    }
                    else
                    {
                        yield return null;
                    }
                }

                if (hitList.Count > 0)
                {
                    line.SetPosition(2, GetNearestObj(hitList, neast.point).point);
                }
                else
                {
                    line.SetPosition(2,neast.point+nextDir*30);
                }
            }
            else
            {
                // With no valid hit, points 1 and 2 coincide 30 units straight out, so only one
                // segment is drawn.
                line.SetPosition(1,initPos.position-initPos.forward*30);
                line.SetPosition(2,initPos.position-initPos.forward*30);
            }

            yield return null;
        }
    }

    private RaycastHit GetNearestObj(List<RaycastHit>   hitList, Vector3 pos)
    {
        // Both callers check that the list is non-empty before calling. Starting at 999 is enough
        // because every ray here is at most 30 units long.
        RaycastHit neast=hitList[0];
        float dis = 999;
        foreach (var item in hitList)
        {
            float newdis= Vector3.Distance(item.point, pos);
            if (newdis<dis)
            {
                dis = newdis;
                neast = item;
            }
        }

        return neast;
    }

    //移除平台
    public void RemovePlantform()
    {
        // Slides the platform 100 units along +z in 0.3 s and resets the board camera.
        plantform.DOMove(plantformPos + new Vector3(0, 0, 1) *100,0.3f);
        ScrollView3D.Instance.ResetCamera();
    }

    public void ResetPlantform()
    {
        plantform.DOMove(plantformPos, 0.3f);

        #region 恢复平台物体
        foreach (var item in hideGO)
        {
            item.SetActive(false);
        }
        foreach (var item in showGO)
        {
            item.SetActive(true);
        }
        #endregion
        
        // Cells are refreshed from the current maxUnLockLv, so a pass saved earlier shows up here.
        UpdateCell();

        #region 读取关卡检查点
        ChallengeSlider.Instance.CheckPoint();

        #endregion

        // Clearing the flag makes the AimLine coroutine exit on its next frame.
        aimLineState = false;
    }

    public void DelayResetPlantform()
    {
        StartCoroutine(DelayResetPlantformIE());
    }

    /// <summary>
    /// Same as ResetPlantform, but waits a frame.
    /// </summary>
    IEnumerator DelayResetPlantformIE()
    {
        // The one-frame wait means UpdateCell reads PlayerPrefs after everything else done in the
        // calling frame.
        yield return null;
        plantform.DOMove(plantformPos, 0.3f);

        #region 恢复平台物体
        foreach (var item in hideGO)
        {
            item.SetActive(false);
        }
        foreach (var item in showGO)
        {
            item.SetActive(true);
        }
        #endregion

        UpdateCell();

        #region 读取关卡检查点
        ChallengeSlider.Instance.CheckPoint();

        #endregion

        aimLineState = false;
    }


    //通关关卡奖励
    public void PassChallengeLv(bool doublestar)
    {
        int maxChallenge = PlayerPrefs.GetInt("maxUnLockLv", 1);
        // The saved unlock level rises only when the level just passed is the frontier. With
        // maxUnLockLv 5, passing level 5 saves 6, while replaying level 3 changes nothing.
        if (curLv >= maxChallenge)
        {
            PlayerPrefs.SetInt("maxUnLockLv", curLv + 1);
        }

        // doublestar grants 20 instead of 10, and the same amount goes to Diamond,
        // TTADManager.Get_Coins and AdjustManager.AdJustEvent_GetStar.
        if (doublestar)
        {
            Diamond.Instance.GetDiamond(20);
            TTADManager.Instance.Get_Coins(20, "Challenge");
            AdjustManager.Instance.AdJustEvent_GetStar(20, "Challenge");
        }
        else
        {
            Diamond.Instance.GetDiamond(10);
            TTADManager.Instance.Get_Coins(10, "Challenge");
            AdjustManager.Instance.AdJustEvent_GetStar(10, "Challenge");
        }
       
        FlyDiamond.Instance.Challenge_Star(generatePos);

        // Refreshes the pass count and star texts after the new values are saved.
        UpdateUI();
    }

    //通关关卡奖励
    public void DelayPassChallengeLv(bool doublestar)
    {
        StartCoroutine(DelayPassChallengeLvIE(doublestar));
    }
    IEnumerator DelayPassChallengeLvIE(bool doublestar)
    {
        // Runs the same steps as PassChallengeLv, one frame later.
        yield return null;

        int maxChallenge = PlayerPrefs.GetInt("maxUnLockLv", 1);
        if (curLv >= maxChallenge)
        {
            PlayerPrefs.SetInt("maxUnLockLv", curLv + 1);
        }

        if (doublestar)
        {
            Diamond.Instance.GetDiamond(20);
            TTADManager.Instance.Get_Coins(20, "Challenge");
            AdjustManager.Instance.AdJustEvent_GetStar(20, "Challenge");
        }
        else
        {
            Diamond.Instance.GetDiamond(10);
            TTADManager.Instance.Get_Coins(10, "Challenge");
            AdjustManager.Instance.AdJustEvent_GetStar(10, "Challenge");
        }

        FlyDiamond.Instance.Challenge_Star(generatePos);

        UpdateUI();
    }

    //销毁关卡
    public void DestroyScene()
    {
        // Unity's object check also treats an already destroyed scene as absent.
        if (challengeScene)
        {
            Destroy(challengeScene);
        }
    }

    //销毁子弹
    public void ClearBall()
    {
        if (ballParent)
        {
            // count is read once. Destroy takes effect at the end of the frame, so child indices
            // stay valid during the loop.
            for (int i = 0,count=ballParent.childCount; i < count; i++)
            {
                Destroy(ballParent.GetChild(i).gameObject);
            }
        }
    }

    public void OnHomeBtn()
    {
        PlayerPrefs.SetInt("FromChallenge", 1);
        SceneManager.LoadScene("Idle3D");
    }

    private void Update()
    {
        // D deletes every saved PlayerPrefs key, resetting progress, stars and remaining retries.
        // P plays the star fly effect without granting anything.
        if (Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            FlyDiamond.Instance.Challenge_Star(generatePos);
        }
    }

    public delegate void MaskFinishDe();
    public event MaskFinishDe MaskFinish;
    public void DoMask()
    {
        // Fades the mask in over 0.3 s, runs MaskFinish while the screen is covered, then fades it
        // out over 0.25 s, so the level swap happens out of sight.
        mask.DOFade(1, .3f).OnComplete(() =>
        {
            if (MaskFinish!=null)
            {
                MaskFinish();
            }
            mask.DOFade(0, .25f);

            
        });
    }

    public void DoNullMask()
    {
        // Removes every subscriber. The cell scripts call this before adding their own handler, so
        // only the latest tap's action runs.
        MaskFinish = null;
    }
}
