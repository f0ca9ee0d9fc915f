/*
 * Keeps the player's league rank in PlayerPrefs under "league" and shows it as a badge prefab in
 * two places: a large badge under leagueParent and a small one under mainParent. LeagueUp,
 * LeagueDown and SetLeague change the stored index, report to analytics where they do, and play a
 * swap animation that replaces the large badge and raises AnimaFinish. Badge names are localized
 * through a dictionary keyed by prefab name when the system language is Chinese.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class League : MonoBehaviour
{
    private static League instance;
    public static League Instance
    {
        get
        {
            return instance;
        }
    }
    public GameObject[] leagues;
    public Text leagueName;
    public Transform leagueParent;   
    public Transform newLeague;
    /// <summary>
    /// Three times each fort's starting price, filled in Awake for indices 0 to 45.
    /// </summary>
    public float[] leagueTarget;
    [HideInInspector]
    public float[] mergeExp;//每个段位需要的累计合成次数
    public GameObject rankPop;

    /// <summary>
    /// Set by LeagueUp and LeagueDown and read by LeagueAnima, so LeagueAnima shows the badge from
    /// the last of those calls.
    /// </summary>
    int curLeague;
    public Transform mainParent;
    public Text mainName;
    public delegate void AnimaFinishDe();
    public event AnimaFinishDe AnimaFinish;
    public Dictionary<string, string> fortChineseName;
    private void Awake()
    {
        instance = this;
        // Reads ShopManager.Instance during Awake, so that manager must already exist; its
        // fortInitPrice array needs at least 46 entries.
        InitLeagueTarget(45);
    }
    void Start()
    {
        // The name dictionary must exist before either UI method looks up a badge name.
        InitfortChineseName();
        UpdateUI();
        UpdateMainLeague();
    }

    void UpdateUI()
    {
        int curIndex = PlayerPrefs.GetInt("league", 0);
        GameObject curleague = Instantiate(leagues[curIndex], leagueParent);
        curleague.transform.localPosition = new Vector3(0, 0, 0);
        // The badge built here becomes child 0 of leagueParent, the one the swap animation later
        // takes as the old badge.
        curleague.transform.localScale = Vector3.one * 1.6f;

        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            // Every league prefab name must be a dictionary key, or this lookup throws on Chinese
            // systems.
            leagueName.text = fortChineseName[leagues[curIndex].name];
        }
        else
        {
            leagueName.text = leagues[curIndex].name;
        }


    }

    public void UpdateMainLeague()
    {
       int count= mainParent.childCount;
        if(count>0)
        {
            for (int i = 0; i < count; i++)
            {
                // Destroy is deferred to the end of the frame, so the child indices stay valid
                // throughout this loop.
                Destroy(mainParent.GetChild(i).gameObject);
            }
        }
        int curIndex = PlayerPrefs.GetInt("league", 0);
        Instantiate(leagues[curIndex], mainParent);
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            mainName.text = fortChineseName[leagues[curIndex].name];
        }
        else
        {
            mainName.text = leagues[curIndex].name;
        }
    }

    public void LeagueUp()
    {      
       
        int curIndex = PlayerPrefs.GetInt("league", 0);
        curLeague = curIndex+1;
        PlayerPrefs.SetInt("league", curLeague);

        TTADManager.Instance.Update_Level_Rank(curLeague);
        AdjustManager.Instance.AdJustEvent_RankLevel(curLeague);
        // Reaching a league for the first time records it as the new maximum and opens the rank
        // popup instead of the swap animation; revisiting a lower-or-equal league animates
        // directly.
        int maxlevel= PlayerPrefs.GetInt("maxLeague", 0);
        if(curLeague> maxlevel)
        {
            PlayerPrefs.SetInt("maxLeague", curLeague);
            Instantiate(rankPop, GameObject.Find("Canvas").transform);
        }
        else
        {
            LeagueAnima();
        }

        UpdateMainLeague();
    }

    public void LeagueAnima()
    {
        // The new badge starts at zero scale, 25 units toward the camera under newLeague, then
        // grows to full size after a 0.2 s delay.
        GameObject newLeagueObj = Instantiate(leagues[curLeague], newLeague);

        newLeagueObj.transform.localScale = Vector3.zero;
        newLeagueObj.transform.localPosition = new Vector3(0, 0, -25);
        newLeagueObj.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
        {
            // The old badge is taken before reparenting, because the new badge joins leagueParent
            // as its last child.
            GameObject curimage = leagueParent.GetChild(0).gameObject;
            newLeagueObj.transform.SetParent(leagueParent);
            // SetParent keeps the world position, so the badge then slides to the parent's origin
            // and scales to 1.6 over 1 s. SetUpdate(true) runs these tweens on unscaled time, so
            // they play even while Time.timeScale is 0.
            newLeagueObj.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InBack).SetUpdate(true).SetDelay(0.5f);
            newLeagueObj.transform.DOScale(Vector3.one * 1.6f, 1f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
            {
                Destroy(curimage);
                if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    leagueName.text = fortChineseName[leagues[curLeague].name];
                }
                else
                {
                    leagueName.text = leagues[curLeague].name;
                }

                if (AnimaFinish != null)
                {
                    AnimaFinish();
                }
            }).SetDelay(0.5f);
        }).SetEase(Ease.OutBack).SetDelay(0.2f).SetUpdate(true);
    }

    public void LeagueDown()
    {
        int curIndex = PlayerPrefs.GetInt("league", 0);
        curLeague = curIndex - 1;
        PlayerPrefs.SetInt("league", curLeague);

        TTADManager.Instance.Downgrade_Level_Rank(curLeague);
        AdjustManager.Instance.AdJustEvent_DownRankLevel(curLeague);

        LeagueAnima();
        UpdateMainLeague();
    }
    /// <summary>
    /// leagueTarget's size depends on the argument, but mergeExp is always replaced with the same
    /// fixed table.
    /// </summary>
    public void InitLeagueTarget(int leagueNumber)
    {
        leagueTarget = new float[leagueNumber + 1];
        float[] buildingPrice = ShopManager.Instance.fortInitPrice;
        for (int i = 0; i <= leagueNumber; i++)
        {
            leagueTarget[i] = buildingPrice[i];
            leagueTarget[i] *= 3;
        }

        mergeExp = new float[] { 0,100, 133f, 200f, 320f, 533, 914, 1600, 2844, 5120, 9309,
            17067,31508,58514,109227,204800,385506,728178,1379705,2621440,
            4993219,9532509,18236104,34952532,67108864,1.290555E+08f,2.4855134E+08f,4.7934902E+08f,9.256395E+08f,
            1.7895697E+09f,3.4636833E+09f,6.7108864E+09f,1.30150520E+10f,2.52645130E+10f,4.90853400E+10f,9.54437100E+10f,1.85728320E+11f,
            3.61681450E+11f,7.04815200E+11f,1.37438953E+12f,2.68173570E+12f,5.23576960E+12f,1.02280150E+13f,1.99911200E+13f,3.90937500E+13f,
            7.64877600E+13f,1.49720730E+14f,2.93203100E+14f,5.74438700E+14f,2.25179981E+15f};
    }

    /// <summary>
    /// Plays the same swap as LeagueAnima for a given index, but sends no analytics and doesn't
    /// touch "maxLeague".
    /// </summary>
    public void SetLeague(int curLeagueset)
    {
        PlayerPrefs.SetInt("league", curLeagueset);
        GameObject newLeagueObj = Instantiate(leagues[curLeagueset], newLeague);

        newLeagueObj.transform.localScale = Vector3.zero;
        newLeagueObj.transform.localPosition = new Vector3(0, 0, -25);
        newLeagueObj.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
        {
            GameObject curimage = leagueParent.GetChild(0).gameObject;
            newLeagueObj.transform.SetParent(leagueParent);
            newLeagueObj.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.InBack).SetUpdate(true).SetDelay(0.5f);
            newLeagueObj.transform.DOScale(Vector3.one * 1.6f, 1f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
            {
                Destroy(curimage);
                if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    leagueName.text = fortChineseName[leagues[curLeagueset].name];
                }
                else
                {
                    leagueName.text = leagues[curLeagueset].name;
                }

                if (AnimaFinish != null)
                {
                    AnimaFinish();
                }
            }).SetDelay(0.5f);
        }).SetEase(Ease.OutBack).SetDelay(0.2f).SetUpdate(true);


        UpdateMainLeague();
      
    }


    /// <summary>
    /// Keys are the league prefab names; Add throws if this runs twice on the same dictionary.
    /// </summary>
    void InitfortChineseName()
    {
        fortChineseName = new Dictionary<string, string>();

        fortChineseName.Add("bronze4", "青铜4");
        fortChineseName.Add("bronze3", "青铜3");
        fortChineseName.Add("bronze2", "青铜2");
        fortChineseName.Add("bronze1", "青铜1");
        fortChineseName.Add("challenger" , "最强王者");
        fortChineseName.Add("diamond1","钻石1");
        fortChineseName.Add("diamond2", "钻石2");
        fortChineseName.Add("diamond3", "钻石3");
        fortChineseName.Add("diamond4", "钻石4");
        fortChineseName.Add("gold1", "黄金1");
        fortChineseName.Add("gold2","黄金2");
        fortChineseName.Add("gold3", "黄金3");
        fortChineseName.Add("gold4", "黄金4");
        fortChineseName.Add("grandmaster1", "超凡大师1");
        fortChineseName.Add("grandmaster2", "超凡大师2");
        fortChineseName.Add("grandmaster3", "超凡大师3");
        fortChineseName.Add("grandmaster4", "超凡大师4");
        fortChineseName.Add("grandmaster5", "超凡大师5");
        fortChineseName.Add("master1","大师1");
        fortChineseName.Add("master2", "大师2");
        fortChineseName.Add("master3", "大师3");
        fortChineseName.Add("master4", "大师4");
        fortChineseName.Add("master5", "大师5");
        fortChineseName.Add("platinum1", "铂金1");
        fortChineseName.Add("platinum2", "铂金2");
        fortChineseName.Add("platinum3", "铂金3");
        fortChineseName.Add("platinum4","铂金4");
        fortChineseName.Add("silver1", "白银1");
        fortChineseName.Add("silver2", "白银2");
        fortChineseName.Add("silver3", "白银3");
        fortChineseName.Add("silver4", "白银4");

        fortChineseName.Add("infinite5", "无限轮回5");
        fortChineseName.Add("infinite4", "无限轮回4");
        fortChineseName.Add("infinite3", "无限轮回3");
        fortChineseName.Add("infinite2", "无限轮回2");
        fortChineseName.Add("infinite1", "无限轮回1");

        fortChineseName.Add("eternal5", "永恒至尊5");
        fortChineseName.Add("eternal4", "永恒至尊4");
        fortChineseName.Add("eternal3", "永恒至尊3");
        fortChineseName.Add("eternal2", "永恒至尊2");
        fortChineseName.Add("eternal1", "永恒至尊1");

        fortChineseName.Add("immortal1", "不朽传说1");
        fortChineseName.Add("immortal2", "不朽传说2");
        fortChineseName.Add("immortal3", "不朽传说3");
        fortChineseName.Add("immortal4", "不朽传说4");
        fortChineseName.Add("immortal5", "不朽传说5");
    }
}
