using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short text tips under the Canvas; each goes away after its time, counted in real time so tips
/// shown over a paused game still close.
/// </summary>
public class TipPop : MonoBehaviour
{
    private static TipPop instance;
    public static TipPop Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject tip;//提示预制体，子物体带 Text
    public GameObject fullTip;//格子已满提示

    private void Awake()
    {
        instance = this;
    }

    public static void GenerateTip(string text, float time)
    {
        instance.ShowTip(text, time);
    }

    public static void GenerateTip(string text, float time, Vector3 screenPos)
    {
        instance.ShowTip(text, time).transform.position = screenPos;
    }

    /// <summary>
    /// 1: not enough stars, 2: no ad ready.
    /// </summary>
    public static void GenerateStarTip(int type)
    {
        bool chinese = Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified;
        if (type == 1)
        {
            GenerateTip(chinese ? "星星不足" : "Not enough stars", 1f);
        }
        else if (type == 2)
        {
            GenerateTip(chinese ? "广告还没准备好，请稍后再试" : "No video ready, please try again later", 1f);
        }
    }

    public void ShowFull()
    {
        // 重新激活，FullTip 重新计时
        fullTip.SetActive(false);
        fullTip.SetActive(true);
    }

    GameObject ShowTip(string text, float time)
    {
        GameObject go = Instantiate(tip, GameObject.Find("Canvas").transform);
        go.GetComponentInChildren<Text>().text = text;
        StartCoroutine(HideTip(go, time));
        return go;
    }

    IEnumerator HideTip(GameObject go, float time)
    {
        yield return new WaitForSecondsRealtime(time);
        Destroy(go);
    }
}
