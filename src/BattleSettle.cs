/*
 * A battle result panel. starInt and integralInt must be set before the panel is enabled, because
 * OnEnable reads them. OnEnable adds the stars to the stored "BattleStar" total, picks the win or
 * fail view, scales the panel in and reports the result to analytics. OnSureBtn then pays out
 * diamonds and saves the new integral.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleSettle : MonoBehaviour
{
    [HideInInspector]
    public int starInt;
    [HideInInspector]
    public int integralInt;
    public Text rewardText;
    public Text integralText;
    public GameObject mask;

    private void OnEnable()
    {
        int star = PlayerPrefs.GetInt("BattleStar", 0);
        star = star + starInt;
        PlayerPrefs.SetInt("BattleStar", star);
        // Stars are saved even when over the cap. For example, a stored 48 plus 5 gives 53, which
        // is over 50: the cap message shows and starInt becomes 0, so OnSureBtn grants no
        // diamonds.
        if (star > 50)
        {
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                rewardText.text = "奖励已达上限";
            }
            else
            {
                rewardText.text = "Today's reward is full";
            }
            starInt = 0;
        }
        else
        {
            rewardText.text = "+" + starInt;
        }

        // Only a positive integral counts as a win. A value of 0 shows "0" with the fail view.
        if (integralInt > 0)
        {
            integralText.text = "+" + integralInt;
            transform.Find("win").gameObject.SetActive(true);
            transform.Find("fail").gameObject.SetActive(false);
        }
        else
        {
            integralText.text = integralInt + "";
            transform.Find("fail").gameObject.SetActive(true);
            transform.Find("win").gameObject.SetActive(false);
        }
        // From() animates the panel from scale 0 up to its current scale.
        transform.DOScale(0, 0.3f).From();
        Battle.Instance.aimArea.SetActive(false);
        // The reported integral is the stored value (default 200) plus this result. The sum is not
        // written until OnSureBtn, so both analytics calls use the projected value.
        TTADManager.Instance.Battle(PlayerPrefs.GetInt("maxFortLv", 1).ToString(), (PlayerPrefs.GetInt("PlayerIntegral", 200) + integralInt).ToString(), integralInt > 0 ? "win" : "fail");
        AdjustManager.Instance.AdJustEvent_Battle(PlayerPrefs.GetInt("maxFortLv", 1).ToString(), (PlayerPrefs.GetInt("PlayerIntegral", 200) + integralInt).ToString(), integralInt > 0 ? "win" : "fail");
    }

    public void OnSureBtn()
    {
        mask.SetActive(true);
        gameObject.SetActive(false);
        Diamond.Instance.GetDiamond(starInt);
        int playerIntegral = PlayerPrefs.GetInt("PlayerIntegral", 200);
        PlayerPrefs.SetInt("PlayerIntegral", playerIntegral + integralInt);
        PKSlider.Instance.BowGettingColor();
    }
}
