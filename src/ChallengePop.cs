/*
 * Shows the challenge panel with the game paused and reports the mech attack bonus for the current
 * stage of unlocked challenge levels. Stages are twelve levels long, and addtion holds the percent
 * shown for each of the five stages.
 */
using DG.Tweening;
using MarchingBytes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengePop : MonoBehaviour
{
    public GameObject mask;
    public GameObject challenge;
    public Image slider;
    public Text curX;
    public Text nextX;

    private int[] addtion;

    private void Start()
    {
        addtion = new int[] { 0, 160, 260, 360, 660 };
        // The panel stays hidden until the saved highest fort level reaches 10.
        if (PlayerPrefs.GetInt("maxFortLv", 1) < 10)
        {
            gameObject.SetActive(false);
        }
    }

    public void OpenChallenge()
    {
        if (GuideManager.Instance.challengeGuiding)
        {
            PlayerPrefs.SetInt("ChallengeGuide", 1);
            GuideManager.Instance.StopChallengeGuide();
        }
        Time.timeScale = 0;
        mask.SetActive(true);
        challenge.SetActive(true);
        // SetUpdate(true) runs the tween on unscaled time so it still plays while timeScale is 0;
        // From() grows the panel from 0 to its current scale.
        challenge.transform.DOScale(0, 0.3f).SetEase(Ease.OutBack).From().SetUpdate(true);
        UpdateUI();
        ShopManager.Instance.commonStar.SetActive(true);
    }

    public void CloseChallenge()
    {
        challenge.transform.DOScale(0, 0.3f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            Time.timeScale = 1;
            challenge.SetActive(false);
            // The closing tween leaves the scale at 0, so it is set back to 1.5 for the next
            // From() to grow toward.
            challenge.transform.localScale = Vector3.one * 1.5f;
            mask.SetActive(false);
            ShopManager.Instance.commonStar.SetActive(false);
        });
    }

    private void UpdateUI()
    {
        int lv = PlayerPrefs.GetInt("maxUnLockLv", 1) - 1;
        // E.g. maxUnLockLv 14 gives lv 13, stage 1, fill 1/12, current 160% and next 260%; stage 4
        // has no next entry, so it shows MAX.
        int index = lv / 12;
        slider.fillAmount = (lv % 12) / 12f;
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            curX.text = "机甲攻击加成:" + addtion[index] + "%";
            if (index == 4)
            {
                nextX.text = "下一阶段加成:MAX";
            }
            else
            {
                nextX.text = "下一阶段加成:" + addtion[index + 1] + "%";
            }
            return;
        }
        curX.text = "Current Attack Bonus:" + addtion[index] + "%";
        if (index == 4)
        {
            nextX.text = "Next Attack Bonus:MAX";
        }
        else
        {
            nextX.text = "Next Attack Bonus:" + addtion[index + 1] + "%";
        }
    }
}
