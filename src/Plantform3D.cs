/*
 * Tracks which tower occupies each board slot and turns that into a score, a saved layout and
 * guide triggers. plantforms holds the slot transforms, and Awake sizes plantforms_go and goState
 * to match it; a non-null plantforms_go[i] marks slot i as taken. Objects whose name contains
 * "Package" take a slot but are skipped when scoring, saving and looking for the weakest tower.
 * Start rebuilds towers from the PlayerPrefs keys "plantform"+i through FortGenerate3D, and
 * SaveFort writes those keys back.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Plantform3D : MonoBehaviour
{
    public Transform[] plantforms;
    [HideInInspector]
    public Transform[] plantforms_go;
    [HideInInspector]
    public int[] goState;
    private int maxSpaceNumber = 10;//最大可用格子数

    public GameObject fullAlarm;//格子已满提示

     public GameObject[] targetLight;//目标砖淡能量符文开关

    private static Plantform3D instance;
    public static Plantform3D Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        int len = plantforms.Length;
        plantforms_go = new Transform[len];
        goState = new int[len];//判断状态能否插入
    }
    void Start()
    {
        RestoreFort();
    }
    //返回所用砖塔的总等级（总攻击能力）
    public float GetTotalLevel()
    {
        float total = 0;
        for (int i = 0; i < plantforms.Length; i++)
        {
            if (plantforms_go[i] != null && !plantforms_go[i].name.Contains("Package"))
            {
                ShootBall3D curFort = plantforms_go[i].Find("RealTank").GetComponent<ShootBall3D>();
                // Each tower scores attack divided by shot interval. For example, shootRate 0.5
                // and shootAtack 10 add 20.
                total += 1 / curFort.shootRate * curFort.shootAtack;//每秒获得得评分奖励
            }
        }
        // A board with no scored towers, or towers summing to zero, reports 5 rather than 0.
        if (total == 0)
        {
            return 5;//默认初始有五分
        }
        else
        {
            return total;
        }
    }
    //返回最大已解锁等级砖塔得总等级
    public float GetMaxLevel()
    {
        // maxFortLv is 1-based, so subtracting one gives the 0-based index into forts.
        int index = PlayerPrefs.GetInt("maxFortLv", 1) - 1;
        ShootBall3D maxFort = FortManager3D.Instance.forts[index].Find("RealTank").GetComponent<ShootBall3D>();
        return 1 / maxFort.shootRate * maxFort.shootAtack;
    }

    //还原购买的炮塔
    public void RestoreFort()
    {
        for (int i = 0; i < plantforms.Length; i++)
        {
            // The stored value is a tower level, and 0 means the slot is empty. Level n is built
            // from forts[n-1].
            int index = PlayerPrefs.GetInt("plantform" + i, 0);
            if (index != 0)
            {
                FortGenerate3D.Instance.GenerateFort(i, FortManager3D.Instance.forts[index - 1].gameObject);
            }
        }
    }
    //保存炮塔
    public void SaveFort()
    {
        for (int i = 0; i < plantforms.Length; i++)
        {
            if (plantforms_go[i] != null && !plantforms_go[i].name.Contains("Package"))
            {
                ShootBall3D ScriptTank = plantforms_go[i].Find("RealTank").GetComponent<ShootBall3D>();
                PlayerPrefs.SetInt("plantform" + i, ScriptTank.fortLv);
            }
            else
            {
                // Empty and Package slots are both saved as 0, so a Package is not restored.
                PlayerPrefs.SetInt("plantform" + i, 0);
            }
        }
    }
    //判断格子是否已满
    public bool CheckFullFort()
    {
        int num = 0;
        // Only indices 0 to 9 are counted, so this assumes at least ten slots. The board counts as
        // full only when all ten are taken, Package slots included.
        for (int i = 0; i <= 9; i++)
        {
            if (plantforms_go[i] != null) num++;
        }
        return num >= maxSpaceNumber;
    }
    //获取最低等级的砖塔
    private Transform GetMinLevelFort()
    {
        int minLv = 999;
        Transform minLvFort = null;
        int maxFortLv;
        for (int i = 0; i < plantforms_go.Length; i++)
        {
            if (plantforms_go[i] != null && !plantforms_go[i].name.Contains("Package"))
            {
                ShootBall3D target = plantforms_go[i].Find("RealTank").GetComponent<ShootBall3D>();
                if (target.fortLv < minLv)
                {
                    minLvFort = plantforms_go[i].transform;
                    minLv = target.fortLv;
                }
            }
        }
        maxFortLv = PlayerPrefs.GetInt("maxFortLv", 1);
        // A tower is returned only if it is more than 8 levels below the best unlocked level. With
        // maxFortLv 12, level 3 is returned but level 4 gives null. With no towers, minLv stays
        // 999 and the result is null.
        if (minLv < maxFortLv - 8)
        {
            return minLvFort;
        }
        else
        {
            return null;
        }
    }
    public void CheckTrashGuide()
    {
        // The trash guide runs only after the auto guide has been marked done and before the trash
        // guide has been marked done.
        if (PlayerPrefs.GetInt("AutoGuide", 0) == 0) return;
        if (PlayerPrefs.GetInt("TrashGuide", 0) != 0) return;//过垃圾桶判定

        Transform restoreTarget = GetMinLevelFort();
        if (restoreTarget != null)
        {
            ShootShop3D.Instance.OnShopBackBtn();
            GuideManager.Instance.trashStart = restoreTarget;
            GuideManager.Instance.TrashGuide();
            Time.timeScale = 0;
        }
    }
    public void CheckAutoGuide()
    {
        int maxFortLv = PlayerPrefs.GetInt("maxFortLv", 1);
        // This fires when the level reaches 8 while the auto guide is still unmarked. The shop and
        // menu are shut first, then time is paused for the guide.
        if (PlayerPrefs.GetInt("AutoGuide", 0) == 0 && maxFortLv >= 8)
        {
            ShootShop3D.Instance.OnShopBackBtn();
            Menu3D.Instance.CloseMenu();
            GuideManager.Instance.AutoGuide();
            Time.timeScale = 0;
        }
    }
    //返回空格子
    public List<Transform> GetEmptySpace()
    {
        List<Transform> emptyPos = new List<Transform>();
        for (int i = 0; i <= 9; i++)
        {
            if (plantforms_go[i] == null)
            {
                // The result holds the slot transforms themselves, not the towers.
                emptyPos.Add(plantforms[i]);
            }
        }
        return emptyPos;
    }
    //生成警告图片
    public void GenerateFullAlarm()
    {
        GameObject alarm = Instantiate(fullAlarm, transform);
        Transform child = alarm.transform;
        for (int i = 0; i < child.childCount; i++)
        {
            // Each child's own material is faded up to 0.49 and back to 0 over 0.8 s.
            // SetUpdate(true) keeps the fade running while timeScale is 0.
            Material mat = child.GetChild(i).GetComponent<MeshRenderer>().material;
            mat.DOFade(0.49f, 0.4f).OnComplete(() =>
             {
                 mat.DOFade(0.0f, 0.4f).OnComplete(() => { Destroy(alarm); }).SetUpdate(true);
             }).SetUpdate(true);
        }
    }
    //搜索目标高亮
    public void ShowLight(int index)
    {
        // After this loop only the light at index stays on; an index outside targetLight throws.
        for (int i = 0; i < targetLight.Length; i++)
        {
            if (targetLight[i].activeSelf && i != index)
            {
                targetLight[i].SetActive(false);
            }

        }
        if (targetLight[index].activeSelf == false)
        {
            targetLight[index].SetActive(true);
        }
    }

    public void CloseLight()
    {
        for (int i = 0; i < targetLight.Length; i++)
        {
            if (targetLight[i].activeSelf)
            {
                targetLight[i].SetActive(false);
            }

        }
    }
}
