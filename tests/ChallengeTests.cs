using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ChallengeTests
{
    // A player with his best fort (10 and up show the way in) on a shooting slot goes from the main
    // screen into the challenge.
    static void Enter(int fort, int unlocked, Action prefs = null)
    {
        TestKit.Boot(() =>
        {
            PlayerPrefs.SetInt("maxFortLv", fort);
            PlayerPrefs.SetInt("plantform10", fort);
            PlayerPrefs.SetInt("maxUnLockLv", unlocked);
            PlayerPrefs.SetInt("star", 5);
            prefs?.Invoke();
        });
        TestKit.Type("wait 1", "tap Canvas/ChallengePop/btn", "wait 0.5", "tap Canvas/ChallengePop/challenge/play", "wait 1");
        Assert.Equal("Challenge3D", SceneManager.GetActiveScene().name);
    }

    // Taps the open cell; aims (or not) at the bricks' column while the tank shoots.
    static void Play(bool aim, float seconds)
    {
        TestKit.Type("tap Challenge/ChallengeCell(Clone)/normal", "wait 0.5", aim ? "hold Canvas/TargetingSelf 0.5" : "wait 0.5", "wait " + seconds);
    }

    static Transform Cell(int lv)
    {
        foreach (Transform t in Challenge.Instance.transform)
        {
            if (t.GetComponent<ChallengeCheat>() != null && t.GetComponent<ChallengeCheat>().lv == lv)
            {
                return t;
            }
        }
        return null;
    }

    [Fact]
    public void AimedLevelIsClearedPaysTenStarsAndOpensTheNextCell()
    {
        Enter(10, 2);
        Play(true, 20);
        TestKit.Type("tap Canvas/PassPop(Clone)/yes", "wait 1");

        Assert.Equal(15, PlayerPrefs.GetInt("star"));
        Assert.Equal(3, PlayerPrefs.GetInt("maxUnLockLv"));
        Assert.True(Cell(2).Find("owner").gameObject.activeSelf);
        Assert.True(Cell(3).Find("normal").gameObject.activeSelf);
    }

    [Fact]
    public void DoubleByAdPaysTwentyStars()
    {
        Enter(10, 1);
        Play(true, 20);
        TestKit.Type("tap Canvas/PassPop(Clone)/double", "wait 2");

        Assert.Equal(25, PlayerPrefs.GetInt("star"));
        Assert.Equal(2, PlayerPrefs.GetInt("maxUnLockLv"));
    }

    // Unaimed shots miss: the bricks reach the line, the level fails; yes goes back to the cells
    // and the same cell starts again.
    [Fact]
    public void FailedLevelOffersRetry()
    {
        Enter(10, 1);
        Play(false, 30);
        Assert.Contains("Canvas/FailPop(Clone)/yes", TestKit.Type("screen Canvas"));
        TestKit.Type("tap Canvas/FailPop(Clone)/yes", "wait 1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Brick"));
        Assert.Equal(1, PlayerPrefs.GetInt("maxUnLockLv", 1));

        Play(true, 0);
        // Three bricks and the level's ground
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Brick").Length);
    }

    // Home after the 12th level: the main screen comes back with its forts and running timers,
    // and its shots carry the first attack bonus.
    [Fact]
    public void HomeKeepsFortsAndTimersAndBringsTheBonus()
    {
        Enter(12, 12, () =>
        {
            PlayerPrefs.SetInt("moneyTimeInt", 600);
            PlayerPrefs.SetInt("AutoMergeTime", 900);
        });
        Play(true, 20);
        TestKit.Type("tap Canvas/PassPop(Clone)/yes", "wait 1", "tap Canvas/home", "wait 1");

        Assert.Equal("Idle3D", SceneManager.GetActiveScene().name);
        ShootBall3D fort = Plantform3D.Instance.plantforms_go[10].Find("RealTank").GetComponent<ShootBall3D>();
        Assert.Equal(12, fort.fortLv);
        Assert.True(Timer.Instance.moneyTimeInt > 500);
        Assert.Equal(0.5f, ShootShop3D.Instance.speed);
        Assert.True(AutoMergePop.Instance.remainTime > 800);
        EngineHost.Run(3);
        Assert.Equal(fort.shootAtack * 1.6f, GameObject.Find("BallParent").GetComponentInChildren<BallAtk>().atk, 3);
    }

    // One tier per 12 passed levels (maxUnLockLv counts the next level to play).
    [Fact]
    public void AttackBonusTiers()
    {
        Enter(10, 1);
        foreach ((int passed, float add) in new[] { (0, 1f), (11, 1f), (12, 1.6f), (23, 1.6f), (24, 2.6f), (36, 3.6f), (48, 6.6f), (50, 6.6f) })
        {
            PlayerPrefs.SetInt("maxUnLockLv", passed + 1);
            ChallengeSlider.Instance.CheckPoint();
            Assert.Equal(add, PlayerPrefs.GetFloat("pointAdd", 1));
        }
    }

    // Passing the last level shows all 50 passed, the bar full.
    [Fact]
    public void LastLevelPassedShowsAllFiftyPassed()
    {
        Enter(50, 50);
        Play(true, 25);
        TestKit.Type("tap Canvas/PassPop(Clone)/yes", "wait 1");

        Assert.Equal(51, PlayerPrefs.GetInt("maxUnLockLv"));
        Assert.True(Cell(50).Find("owner").gameObject.activeSelf);
        Assert.Equal(1f, ChallengeSlider.Instance.fg.localScale.x);
    }

    // Passed cells show their owner, the next one is open while the best fort reaches its level,
    // the rest are locked; a locked cell starts only for the cheat; a replay keeps the progress.
    [Fact]
    public void CellsUnlockWithPassedLevelsAndTheBestFort()
    {
        Enter(10, 12);
        Assert.True(Cell(11).Find("owner").gameObject.activeSelf);
        Assert.True(Cell(12).Find("unlock").gameObject.activeSelf);
        Assert.False(Cell(12).Find("normal").gameObject.activeSelf);
        Assert.True(Cell(13).Find("unlock").gameObject.activeSelf);

        Cell(12).SendMessage("OnMouseDown");
        Cell(12).SendMessage("OnMouseUp");
        EngineHost.Run(1);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Brick"));

        PlayerPrefs.SetInt("ChallengeCheat", 1);
        Cell(2).SendMessage("OnMouseDown");
        Cell(2).SendMessage("OnMouseUp");
        EngineHost.Run(1);
        Assert.Equal(2, Challenge.Instance.curLv);
        Challenge.Instance.PassChallengeLv(false);
        Assert.Equal(12, PlayerPrefs.GetInt("maxUnLockLv"));
    }
}
