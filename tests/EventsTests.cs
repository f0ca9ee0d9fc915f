using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EventsTests
{
    readonly ITestOutputHelper log;
    public EventsTests(ITestOutputHelper log) { this.log = log; }

    [Fact]
    public void Debug()
    {
        TestKit.Boot(() =>
        {
            PlayerPrefs.SetInt("maxFortLv", 5);
            for (int i = 10; i < 15; i++) PlayerPrefs.SetInt("plantform" + i, 5);
            PlayerPrefs.SetInt("guoqing", 1);
            PlayerPrefs.SetInt("DayOfYear", 347);
        });
        EngineHost.Run(1);
        Cheat c = null;
        GuoQing.Instance.ShowHideGuoqing();
        TestKit.Type("tap Canvas/GuoQing/guoqing");
        for (int t = 0; t < 12; t++)
        {
            EngineHost.Run(3);
            var bs = Object.FindObjectsOfType<BrickGuoQing>();
            log.WriteLine(t + " ts=" + Time.timeScale + " bricks=" + string.Join(",", bs.Select(b => b.name + b.transform.position)) + " balls=" + GameObject.Find("BallParent").transform.childCount);
            foreach (Transform f in Plantform3D.Instance.plantforms_go.Skip(10)) log.WriteLine("  fort " + f.position + " fwd " + f.Find("RealTank").forward);
        }
    }
}
