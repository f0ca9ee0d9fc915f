/*
 * Drag tests for the idle scene. Each one seeds fort levels into the numbered slot keys, boots,
 * and sends one or two TestKit drag commands. It then checks the scene's slot table
 * (Plantform3D.plantforms_go, null for an empty slot) and the saved keys. The slot keys are read
 * back with defaults unlike the expected values, so a key that was never written fails the test.
 */
using UnityEngine;
using Xunit;

// Job 3: dragging forts (TankMerge3D), each release path, saved after it.
public class DragTests
{
    /// <summary>
    /// Slot i gets levels[i] through its plantformN key before boot. The one-second run lets the
    /// scene place the forts, which the drags address as FortN(Clone), N being the level.
    /// </summary>
    static void BootWithStorage(params int[] levels)
    {
        TestKit.Boot(() =>
        {
            for (int i = 0; i < levels.Length; i++)
            {
                PlayerPrefs.SetInt("plantform" + i, levels[i]);
            }
        });
        EngineHost.Run(1);
    }

    [Fact]
    public void SameLevelMergesIntoNextLevel()
    {
        BootWithStorage(1, 1);
        TestKit.Type("drag Plantform3D/Plantform0/Fort1(Clone) Plantform3D/Plantform1/Fort1(Clone)", "wait 1");

        Assert.Null(Plantform3D.Instance.plantforms_go[0]);
        Assert.Equal(2, Plantform3D.Instance.plantforms_go[1].GetComponentInChildren<ShootBall3D>().fortLv);
        // The default of 1 means this passes only if the merge saved a top level of 2.
        Assert.Equal(2, PlayerPrefs.GetInt("maxFortLv", 1));
        Assert.Equal(2, PlayerPrefs.GetInt("plantform1", 0));
        Assert.NotNull(GameObject.Find("MergePop(Clone)"));
    }

    [Fact]
    public void EmptyShootingSlotMovesAndShoots()
    {
        BootWithStorage(1);
        TestKit.Type("drag Plantform3D/Plantform0/Fort1(Clone) Plantform3D/Plantform10", "wait 1");

        Assert.Null(Plantform3D.Instance.plantforms_go[0]);
        // Slot 10 is a shooting slot, so the moved fort must have its shooting switched on there.
        Assert.True(Plantform3D.Instance.plantforms_go[10].GetComponentInChildren<ShootBall3D>().shootSwitch);
        Assert.Equal(1, PlayerPrefs.GetInt("plantform10", 0));
    }

    [Fact]
    public void TrashRemovesTheFort()
    {
        BootWithStorage(1, 2);
        TestKit.Type("drag Plantform3D/Plantform0/Fort1(Clone) Trash", "wait 1");

        Assert.Null(Plantform3D.Instance.plantforms_go[0]);
        Assert.Null(GameObject.Find("Fort1(Clone)"));
        // With a default of 1, this passes only when the trash saved 0 for the slot, not when the
        // key is simply absent.
        Assert.Equal(0, PlayerPrefs.GetInt("plantform0", 1));
        Assert.Equal(2, PlayerPrefs.GetInt("plantform1", 0));
    }

    [Fact]
    public void DropOnNothingOrOtherLevelGoesBack()
    {
        BootWithStorage(1, 2);
        Transform fort = Plantform3D.Instance.plantforms_go[0];
        Vector3 home = fort.position;
        // Two failed drops in a row, onto the floor and then onto a fort of another level: both
        // must bring the level-1 fort back to slot 0 at its old position.
        TestKit.Type("drag Plantform3D/Plantform0/Fort1(Clone) Floor", "wait 1",
            "drag Plantform3D/Plantform0/Fort1(Clone) Plantform3D/Plantform1/Fort2(Clone)", "wait 1");

        Assert.Equal(fort, Plantform3D.Instance.plantforms_go[0]);
        Assert.Equal(home, fort.position);
        Assert.Equal(0, Plantform3D.Instance.goState[0]);
        // The target fort keeps level 2, so nothing merged.
        Assert.Equal(2, Plantform3D.Instance.plantforms_go[1].GetComponentInChildren<ShootBall3D>().fortLv);
    }
}
