using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The league (job 15): the full bar's button, the suggestion's rank-up and rank-down buttons with
/// their confirmations, the downgrade guide over the down button and the new-rank banner.
/// </summary>
public static partial class Scenes
{
    static partial void WireLeague(Transform canvas)
    {
        Progress progress = canvas.Find("Progress").GetComponent<Progress>();
        SuggestPop suggest = progress.suggestPop.GetComponent<SuggestPop>();
        Wire(progress.nextLeague.GetComponent<Button>(), progress.OnNextLeagueBtn);
        // The suggestion's sure and down buttons are the bar's rank buttons.
        suggest.sureBtn = progress.upButton.gameObject;
        suggest.downBtn = progress.downButton.gameObject;
        progress.upButton.transform.localPosition = new Vector3(-150, -200, 0);
        progress.downButton.transform.localPosition = new Vector3(150, -200, 0);
        Wire(progress.upButton, progress.OnSureBtn);
        Wire(progress.downButton, progress.OnDowngradeBtn);
        Btn("backBtn", progress.suggestPop.transform, 300, 400, suggest.OnBackBtn);
        Btn("sureBtn", progress.upgradePop.transform, -100, 0, suggest.OnUpgradeSureBtn);
        Btn("cancleBtn", progress.upgradePop.transform, 100, 0, suggest.OnUpgradeCancleBtn);
        Btn("sureBtn", progress.downgradePop.transform, -100, 0, suggest.OnDowngradeSureBtn);
        Btn("cancleBtn", progress.downgradePop.transform, 100, 0, suggest.OnDowngradeCancleBtn);
        // The tip DowngradeTip puts over the down button is the downgrade guide: a free downgrade.
        progress.downgradeTip.AddComponent<Image>();
        Wire(progress.downgradeTip.AddComponent<Button>(), progress.OnDowngradeBtn_Guide);
        progress.downgradeGuide = progress.downgradeTip;

        // A rank reached for the first time shows a banner that goes by itself.
        Transform rankPop = Prefabs().Find("RankPop");
        if (rankPop == null)
        {
            rankPop = UI("RankPop", Prefabs(), 0, 200, typeof(Image), typeof(FullTip)).transform;
            Add<Text>("Text", rankPop).text = "NEW RANK";
        }
        canvas.Find("League").GetComponent<League>().rankPop = rankPop.gameObject;
    }
}
