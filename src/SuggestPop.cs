/*
 * Drives a league upgrade/downgrade popup: each time it is enabled it reads the league and rank
 * bonuses from PlayerPrefs, shows current and next power from Progress, toggles buttons, plays a
 * pop-in scale tween and, on Android, opens a cross ad at a computed position that OnDisable
 * closes. The button handlers forward confirmations to Progress and hide its popups.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SuggestPop : MonoBehaviour
{
    public Transform GO;
    public Text curPower;
    public Text nextPower;
    public Transform suggestPos1;
    public Transform suggestPos2;
    public Transform surePos1;
    public Transform surePos2;
    public GameObject sureBtn;
    public GameObject downGo;
    public GameObject downBtn;
    public Text atkText;
    public Text saleText;

    private void OnEnable()
    {
        int currentLeague = PlayerPrefs.GetInt("league", 0);

        // The confirm button shows only when Progress reports full; the downgrade button is hidden
        // in league 0.
        if (Progress.Instance.GetFull())
        {
            sureBtn.SetActive(true);
        }
        else
        {
            sureBtn.SetActive(false);
        }

        if (currentLeague == 0)
        {
            downBtn.SetActive(false);
        }
        else
        {
            downBtn.SetActive(true);
        }
        float cur = Progress.Instance.GetCurPower();
        float next = Progress.Instance.GetNextPower();
        curPower.text = Conversion.StringUnit(cur);
        nextPower.text = Conversion.StringUnit(next);
        // From() animates the scale from 0 up to the current scale, and SetUpdate(true) keeps the
        // tween running while Time.timeScale is 0.
        GO.transform.DOScale(0, 0.3f).SetEase(Ease.OutBack).SetUpdate(true).From().OnComplete(() =>
        {
        });
        if (cur >= next)
        {
            nextPower.color = new Color(114f / 255f, 234f / 255f, 117f / 255f);
        }
        else
        {
            nextPower.color = new Color(183f / 255f, 51f / 255f, 31f / 255f);
        }
        // At the last index of League.leagues the upgrade button is made non-interactable.
        if (currentLeague >= League.Instance.leagues.Length - 1)
        {
            Progress.Instance.upButton.interactable = false;
        }
        float saleN = PlayerPrefs.GetFloat("rankAddition_DISCOUNT", 0f);
        float atkn = PlayerPrefs.GetFloat("rankAddition_ATK", 0f);
        atkText.text = "+" + atkn + "%";
        saleText.text = "+" + saleN + "%";

        #region 抖音横幅
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("GetCrossWidth:" + (GetCrossWidth() - 70));
            Debug.Log("GetCrossHeight:" + (GetCrossHeight() - 85)); 
            TTADManager.Instance.ShowCross(GetCrossWidth() - 70, GetCrossHeight() - 85);
        }
        #endregion
    }
    /// <summary>
    /// Interpolates on height over width between 1.78 and 2.16: a 1080x1920 screen gives 1.778, a
    /// base of about 0.2005 and a result of 960 + 384.9 = 1344; at 2.16 the base is 0.12 and the
    /// result 1190. Aspects outside the range extrapolate along the same line.
    /// </summary>
    private int GetCrossHeight()
    {
        float localWidth = Screen.height * 1f / Screen.width;
        float baseTopPoin = 0.2f - (localWidth - 1.78f) / (2.16f - 1.78f) * (0.28f - 0.2f);
        int topPoin = (int)((960 + baseTopPoin * 1920));
        return topPoin;
    }
    private int GetCrossWidth()
    {
        return 540;
    }
    private void OnDisable()
    {
        TTADManager.Instance.CloseCross();
    }
    /// <summary>
    /// tip回退按钮
    /// </summary>
    public void OnBackBtn()
    {
        // Restoring localScale to one before deactivating matters, because the next OnEnable
        // tweens From 0 to the current scale, which would otherwise stay 0.
        GO.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            GO.transform.localScale = Vector3.one;
            gameObject.SetActive(false);
            Progress.Instance.HideDowngradeTip();
        });
    }
    /// <summary>
    /// 升级确定按钮
    /// </summary>
    public void OnUpgradeSureBtn()
    {
        Progress.Instance.OnSureBtn();
        Progress.Instance.upgradePop.SetActive(false);
    }
    /// <summary>
    /// 升级取消按钮
    /// </summary>
    public void OnUpgradeCancleBtn()
    {
        Progress.Instance.upgradePop.SetActive(false);
    }
    /// <summary>
    /// 降级确定按钮
    /// </summary>
    public void OnDowngradeSureBtn()
    {
        // The downgrade runs only when TTADManager.couldShow is true; otherwise a tip is shown and
        // this popup stays open.
        if (TTADManager.Instance.couldShow)
        {
            Progress.Instance.OnDowngradeBtn();
            Progress.Instance.downgradePop.SetActive(false);
        }
        else
        {
            TipPop.GenerateStarTip(2);
        }
    }
    /// <summary>
    /// 降级取消按钮
    /// </summary>
    public void OnDowngradeCancleBtn()
    {
        Progress.Instance.downgradePop.SetActive(false);
    }
}
