/*
 * Switches the game between its idle brick-clearing mode and a battle against a generated rival,
 * and keeps a local leaderboard of fifty generated rivals in PlayerPrefs. OpenBattle and
 * CloseBattle pause and resume time while the popup is shown. EnterBattle waits a random
 * matchmaking delay, then clears bricks and trails, swaps the UI sets, fills the rival labels and
 * builds forts from platform slots 10 to 14. A repeating coroutine reads network time and moves
 * rival scores by one random step for every 20 minutes that have passed. Settle ends a battle at
 * most once per second and opens the result popup with random stars and a score change.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Battle : MonoBehaviour
{
    public GameObject battlePop;
    public Image mask;
    public Transform battle;
    public GameObject enterBattleBtn;
    public Transform lineParent;
    public GameObject match;
    public GameObject[] normalGOs;
    public GameObject[] battleGOs;
    public GameObject challengeUI;
    public GameObject battleUI;
    public GameObject battleUnlock;

    [HideInInspector]
    public string[] ioNames;
    [HideInInspector]
    public int[] ioIntegrals;
    [HideInInspector]
    public float[] ioPowers;

    public GameObject startAnima;
    [HideInInspector]
    public bool battling;
    
    public Transform alarmPos;
    public Transform ioAlarmPos;
    public GameObject settlePop;

    public GameObject aimArea;
    
    public Text myNameText;
    public Text ioNameText;
    public Text ioNameText2;
    public Text ioIntegral;
    public Text ioPower;

    // Use this for initialization
    void Awake()
    {
        // Set in Awake so Instance is ready before any Start runs.
        instance = this;

        if (PlayerPrefs.GetString("PlayerName", "") == "")
        {
            // Names get a random length of 5 to 9 characters, because the integer Random.Range
            // excludes its maximum. The characters are digits and both letter cases.
            PlayerPrefs.SetString("PlayerName", "Captain_" + GetRandomString(UnityEngine.Random.Range(5, 10), true, true, true, false, ""));
        }
    }

    void Start()
    {
        // Slots 0 to 49 hold the generated rivals and slot 50 holds the player, as SetRank fills
        // them. These arrays are created before SetRank and before UpdateRank starts, because both
        // write into them.
        ioNames = new string[51];
        ioIntegrals = new int[51];
        ioPowers = new float[20];
        SetRank(0);
        InitPower();

        StartCoroutine(UpdateRank());

        // Battle entry stays hidden until a fort of level 6 has been reached, the same threshold
        // ShowBattleUI uses.
        if (PlayerPrefs.GetInt("maxFortLv", 1) < 6)
        {
            transform.Find("battle").gameObject.SetActive(false);
        }
    }

    public void OpenBattle()
    {
        // With timeScale at 0 the game behind the popup is paused, so the tweens use
        // SetUpdate(true) to run on unscaled time. Each open adds one to popCount and CloseBattle
        // removes one, so opens and closes must pair.
        Time.timeScale = 0;
        Gold.Instance.popCount += 1;
        battlePop.SetActive(true);
        mask.DOFade(0, 0.2f).From().SetUpdate(true);
        battle.DOScale(0, 0.2f).From().SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void OpenBattle2()
    {
        Time.timeScale = 0;
        Gold.Instance.popCount += 1;
        battlePop.SetActive(true);
        mask.DOFade(0, 0.2f).From().SetUpdate(true);
        battle.DOScale(0, 0.2f).From().SetUpdate(true).SetEase(Ease.OutBack);
        // Differs from OpenBattle only by hiding the enter button, which CloseBattle shows again.
        enterBattleBtn.SetActive(false);
    }

    public void CloseBattle()
    {
        // Time and the popup resume only after the 0.2 s shrink ends. The scale is reset to one so
        // the next From() tween has a full size to grow to.
        battle.DOScale(0, 0.2f).SetUpdate(true).SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                Gold.Instance.popCount -= 1;
                Time.timeScale = 1;
                battlePop.SetActive(false);
                battle.localScale = Vector3.one;
                enterBattleBtn.SetActive(true);
            });
    }

    public void EnterBattle()
    {
        // Started by name so that CancelBattle can stop it with StopCoroutine(string).
        StartCoroutine("DelayEnterBattle");
    }

    public void CancelBattle()
    {
        match.SetActive(false);
        // This only has an effect during the matchmaking wait, because everything after the wait
        // runs within one frame.
        StopCoroutine("DelayEnterBattle");
    }

    IEnumerator DelayEnterBattle()
    {
        match.SetActive(true);

        // A realtime wait, because the open popup has set timeScale to 0.
        yield return new WaitForSecondsRealtime(UnityEngine.Random.Range(1.5f, 3f));
        match.SetActive(false);

        BrickGenerate.Instance.StopParent();
        LineGold.Instance.StopLine();
        ClearScene();
        ClearLine();

        CloseBattle();
        ShowBattleUI(true);
        InitIOState();

        startAnima.SetActive(true);

        BattleFort.Instance.ClearFort();
        // Platform slots 10 to 14 become battle forts 0 to 4, and empty slots are skipped.
        for (int j = 0; j < 5; j++)
        {
            var plantform = Plantform3D.Instance.plantforms_go[j + 10];

            if (plantform)
            {
                var fortLv = plantform.GetComponentInChildren<ShootBall3D>().fortLv;
                BattleFort.Instance.GenerateFort(j, fortLv);
            }
        }

        // The rival forts come from the player's stored score, which defaults to 200.
        BattleFort.Instance.GenerateIoFort(PlayerPrefs.GetInt("PlayerIntegral", 200));

        battling = true;
    }

    public void EnterGauntlet()
    {
        // Same setup as DelayEnterBattle, but with no matchmaking wait and with the rival name
        // taken from Gauntlet.Instance.
        BrickGenerate.Instance.StopParent();
        LineGold.Instance.StopLine();
        ClearScene();
        ClearLine();

        CloseBattle();
        ShowBattleUI(true);
        string _name = Gauntlet.Instance.ioName;

        myNameText.text = PlayerPrefs.GetString("PlayerName", "");
        ioNameText.text = _name;
        ioNameText2.text = _name;
        int _integral = PlayerPrefs.GetInt("PlayerIntegral", 200);
        // The shown rival score is the player's score shifted by -100 to +99.
        ioIntegral.text = (_integral + UnityEngine.Random.Range(-100, 100)).ToString();

        // Rival fort level follows the score. Example: 200 gives level 10, 450 gives 15. Below 200
        // it counts as 200, as BattleFort.GenerateIoFort fields the rival.
        int _lv = (Mathf.Max(_integral, 200) - 200) / 50 + 10;

        // The shown power is shots per second times damage for the fort at that level. Example:
        // shootRate 0.5 and shootAtack 10 give 1 / 0.5 * 10 = 20. Levels start at 1, hence _lv -
        // 1.
        ShootBall3D s = FortManager3D.Instance.forts[_lv - 1].Find("RealTank").GetComponent<ShootBall3D>();
        float num = 1 / s.shootRate * s.shootAtack;

        ioPower.text = Conversion.StringUnit(num);

        startAnima.SetActive(true);

        BattleFort.Instance.ClearFort();
        for (int j = 0; j < 5; j++)
        {
            var plantform = Plantform3D.Instance.plantforms_go[j + 10];

            if (plantform)
            {
                var fortLv = plantform.GetComponentInChildren<ShootBall3D>().fortLv;
                BattleFort.Instance.GenerateFort(j, fortLv);
            }
        }

        BattleFort.Instance.GenerateIoFort(PlayerPrefs.GetInt("PlayerIntegral", 200));

        battling = true;
    }

    void InitIOState()
    {
        // Each battle draws a fresh rival name in the same format as player names.
        string _name = "Captain_" + GetRandomString(UnityEngine.Random.Range(5, 10), true, true, true, false, "");
        myNameText.text = PlayerPrefs.GetString("PlayerName", "");
        ioNameText.text = _name;
        ioNameText2.text = _name;
        int _integral = PlayerPrefs.GetInt("PlayerIntegral", 200);
        ioIntegral.text = (_integral + UnityEngine.Random.Range(-100, 100)).ToString();

        // Below 200 the score counts as 200, as BattleFort.GenerateIoFort fields the rival.
        int _lv = (Mathf.Max(_integral, 200) - 200) / 50 + 10;

        ShootBall3D s = FortManager3D.Instance.forts[_lv - 1].Find("RealTank").GetComponent<ShootBall3D>();
        float num = 1 / s.shootRate  * s.shootAtack;

        ioPower.text = Conversion.StringUnit(num);
    }

    public void ExitBattle()
    {
        // ShowBattleUI(false) may turn the battle button on, so it is hidden again afterwards
        // while BattleUnlock is still 0.
        ShowBattleUI(false);
        BrickGenerate.Instance.GenerateInitBrick();
        battling = false;
        if (PlayerPrefs.GetInt("BattleUnlock", 0) == 0)
        {
            battleUI.SetActive(false);
        }
    }

    void ShowBattleUI(bool show)
    {
        // normalGOs and battleGOs are always set to opposite states.
        for (int g = 0; g < normalGOs.Length; g++)
        {
            normalGOs[g].SetActive(!show);
        }

        for (int g = 0; g < battleGOs.Length; g++)
        {
            battleGOs[g].SetActive(show);
        }

        if (show)
        {
            battleUI.SetActive(false);
            challengeUI.SetActive(false);
        }
        if (!show)
        {
            int _maxFortLv = PlayerPrefs.GetInt("maxFortLv", 1);
            if (_maxFortLv >= 10)
            {
                challengeUI.SetActive(true);
            }

            if (_maxFortLv >= 6)
            {
                // The battle button is shown only while the battleUnlock object is inactive.
                if (!battleUnlock.activeSelf)
                {
                    battleUI.SetActive(true);
                }
            }
        }
    }

    void ClearScene()
    {
        // Every object tagged Brick goes through its own BattleDestroied, and then balls and the
        // alarm are cleared.
        var bricks = GameObject.FindGameObjectsWithTag("Brick");
        foreach (GameObject b in bricks)
        {
            b.GetComponent<Brick>().BattleDestroied();
        }
        Progress.Instance.ClearBall();
        Alarm.Instance.StopAlarm();
    }

    void ClearLine()
    {
        // Only active trail objects go back to the pool. Clear removes their recorded trail
        // points.
        for (int goId = 0; goId < lineParent.childCount; goId++)
        {
            GameObject go = lineParent.GetChild(goId).gameObject;
            if (go.activeSelf)
            {
                MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(go);
                go.GetComponent<TrailRenderer>().Clear();
            }
        }
    }

    IEnumerator UpdateRank()
    {
        WWW req = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2");
        yield return req;

        // An answer counts only with ten digits after its first '=', as read below.
        if (req.error == null && Regex.IsMatch(req.text, @"^[^=]*=\d{10}"))
        {
            // MinOfYear holds the minute up to which drift has been counted; 0 means never synced.
            int last = PlayerPrefs.GetInt("MinOfYear", 0);                    //秒数转化为时间
            // Appending seven zeros turns the ten-digit seconds value into ticks of 100 ns, so
            // TotalMinutes is the seconds divided by 60. Example: 1000000000 s gives 16666666
            // minutes.
            long ticksTime = long.Parse(req.text.Split('=')[1].Substring(0, 10) + "0000000");

            TimeSpan timeSpan = new TimeSpan(ticksTime);
            // A gap of 11 to 19 minutes leaves the stored minute unchanged and adds no score
            // steps, but UpdatePower still rerolls the powers.
            if (((int)timeSpan.TotalMinutes) - last > 10)
            {
                // Minutes short of a whole 20-minute step stay to be counted at the next sync.
                PlayerPrefs.SetInt("MinOfYear", last == 0 ? (int)timeSpan.TotalMinutes : last + ((int)timeSpan.TotalMinutes - last) / 20 * 20);
                if (last == 0)
                {
                    SetRank(10);
                    InitPower();
                }
                else
                {
                    SetRank(((int)timeSpan.TotalMinutes - last) / 20);     //20min后变化
                    UpdatePower();
                    
                }
            }
            else
            {
                SetRank(0);
                InitPower();
            }

            // 601 s is just over the 10-minute gap that the check above requires.
            yield return new WaitForSecondsRealtime(601);
            StartCoroutine(UpdateRank());
        }
        else
        {
            // On a network error or an answer without the time, retry every 5 seconds until a reply
            // arrives.
            yield return new WaitForSecondsRealtime(5);
            StartCoroutine(UpdateRank());
        }
    }

    void SetRank(int updateTimes)
    {
        // A missing name is generated once and saved, so each rival keeps its name across runs.
        // Each step adds -5 to 19, so scores, which start at 2500, drift up by 7 per step on
        // average. Slot 50 is read but not saved.
        for (int i = 0; i < 50; i++)
        {
            ioNames[i] = PlayerPrefs.GetString("BattleIO_Name" + i, "");
            if (PlayerPrefs.GetString("BattleIO_Name" + i, "") == "")
            {
                ioNames[i] = "Captain_" + GetRandomString(UnityEngine.Random.Range(5, 10), true, true, true, false, "");
                PlayerPrefs.SetString("BattleIO_Name" + i, ioNames[i]);
            }
            ioIntegrals[i] = PlayerPrefs.GetInt("BattleIO_Integral" + i, 2500);

            for (int j = 0; j < updateTimes; j++)
            {
                ioIntegrals[i] += UnityEngine.Random.Range(-5, 20);
            }

            PlayerPrefs.SetInt("BattleIO_Integral" + i, ioIntegrals[i]);
        }

        ioNames[50] = PlayerPrefs.GetString("PlayerName", "");
        ioIntegrals[50] = PlayerPrefs.GetInt("PlayerIntegral", 200);
    }

    public static string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
    {
        // Each call seeds its own System.Random from four cryptographically random bytes, so
        // separate calls don't repeat one sequence.
        byte[] b = new byte[4];
        new RNGCryptoServiceProvider().GetBytes(b);
        System.Random random = new System.Random(BitConverter.ToInt32(b, 0));

        // The pool is custom followed by each enabled character set. With length 0 the result is
        // null rather than an empty string.
        string s = null, str = custom;
        if (useNum == true) { str += "0123456789"; }
        if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }
        if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
        if (useSpe == true) { str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }
        for (int i = 0; i < length; i++)
        {
            s += str.Substring(random.Next(0, str.Length), 1);
        }
        return s;
    }

    void UpdatePower()
    {
        // Rerolls and saves all 20 powers.
        for (int i = 0; i < ioPowers.Length; i++)
        {
            ioPowers[i] = UnityEngine.Random.Range(1.4214e+16f, 2.5457e+16f);
            PlayerPrefs.SetFloat("ioPowers" + i, ioPowers[i]);
        }
    }

    void InitPower()
    {
        for (int i = 0; i < ioPowers.Length; i++)
        {
            // A slot with no saved value gets a new random value on each load, and it is not saved
            // here.
            var _storePower = PlayerPrefs.GetFloat("ioPowers" + i, UnityEngine.Random.Range(1.4214e+16f, 2.5457e+16f));
            ioPowers[i] = _storePower;
        }
    }

    public Transform GetNearestBrick()
    {
        // Distance is measured from rival platform 2. On a tie the earlier brick is kept, and the
        // result is null when there are no bricks.
        Vector3 vector3 = BattleFort.Instance.ioPlantform[2].position;

        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        Transform[] parents;
        parents = new Transform[bricks.Length];

        if (bricks.Length == 0)
        {
            return null;
        }

        for (int i = 0; i < bricks.Length; ++i)
        {
            parents[i] = bricks[i].transform;
        }

        float Distance = 0;
        float minDistance = 0;
        Transform output = parents[0];

        for (int i = 0; i < parents.Length; i++)
        {
            Distance = Vector3.Distance(parents[i].position, vector3);
            if (i == 0)
            {
                minDistance = Distance;
                output = parents[0];
            }

            if (Distance < minDistance)
            {
                minDistance = Distance;
                output = parents[i];
            }

        }
        return output;
    }

    public float CheckAlarmDistance()
    {
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        Transform[] parents;
        parents = new Transform[bricks.Length];

        if (bricks.Length == 0)
        {
            return 0;
        }

        for (int i = 0; i < bricks.Length; ++i)
        {
            parents[i] = bricks[i].transform;
        }

        float Distance = 0;
        float minDistance = 0;

        // Returns the smallest alarm z minus brick z. It goes negative once some brick's z is past
        // the alarm's z. With no bricks it returns 0, the same as a brick exactly on the line.
        for (int i = 0; i < parents.Length; i++)
        {
            Distance = -parents[i].position.z + alarmPos.position.z;

            if (i == 0)
            {
                minDistance = Distance;
            }

            if (Distance < minDistance)
            {
                minDistance = Distance;
            }

        }
        return minDistance;
    }

    public float CheckIOAlarmDistance()
    {
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        Transform[] parents;
        parents = new Transform[bricks.Length];

        if (bricks.Length == 0)
        {
            return 0;
        }

        for (int i = 0; i < bricks.Length; ++i)
        {
            parents[i] = bricks[i].transform;
        }

        float Distance = 0;
        float minDistance = 0;

        // The same measure as CheckAlarmDistance, taken against ioAlarmPos.
        for (int i = 0; i < parents.Length; i++)
        {
            Distance = -parents[i].position.z + ioAlarmPos.position.z;

            if (i == 0)
            {
                minDistance = Distance;
            }

            if (Distance < minDistance)
            {
                minDistance = Distance;
            }

        }
        return minDistance;
    }

    /// <summary>
    /// True while a settle may start. Settle clears it and ResetAllCD sets it again one second
    /// later.
    /// </summary>
    bool allScreenCD = true;

    public void Settle(bool win)
    {
        if (allScreenCD)
        {
            allScreenCD = false;
            AudioManager.Instance.PlayAudio("boomb");
            Progress.Instance.ClearBall();
            StartCoroutine(ResetAllCD(win));

            BattleBrickGenerate.Instance.StopGenerate();
            GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
            Transform parent = BattleBrickGenerate.Instance.parent;
            // Destroys every child under the battle brick parent.
            for (int i = 0; i < parent.childCount; ++i)
            {
                parent.GetChild(i).GetComponent<BattleBrick>().DestroyThis();
            }

            MultiHaptic.HapticHeavy();
            PKSlider.Instance.StopUpdate();

            BattleFort.Instance.StopShoot();
        }
    }

    IEnumerator ResetAllCD(bool win)
    {
        // A scaled wait, unlike the matchmaking wait, so it slows or stops with timeScale.
        yield return new WaitForSeconds(1f);
        allScreenCD = true;

        int _star;
        int _integral;

        if (win)
        {
            // A win gives 1 to 3 stars and +10 to +24. A loss gives no stars and -20 to -11.
            _star = UnityEngine.Random.Range(1, 4);
            _integral = UnityEngine.Random.Range(10, 25);
        }
        else
        {
            _star = 0;
            _integral = UnityEngine.Random.Range(-20, -10);
        }

        settlePop.GetComponent<BattleSettle>().starInt = _star;
        settlePop.GetComponent<BattleSettle>().integralInt = _integral;

        settlePop.SetActive(true);
    }

    /// <summary>
    /// Holds the Battle set in Awake. A second Battle would overwrite it.
    /// </summary>
    private static Battle instance;
    public static Battle Instance
    {
        get { return instance; }
    }
}
