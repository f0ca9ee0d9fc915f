/*
 * Opens and closes a settings popup with a scale tween, pausing the game while it is shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Setting : MonoBehaviour
{
    public GameObject settingPop;
    public GameObject mask;

    private Color maskColor = new Color(0, 0, 0, 180f / 255f);
    public void OpenSetting()
    {
        settingPop.SetActive(true);
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while timeScale is 0.
        settingPop.transform
            .DOScale(0, 0.2f)
            .From()
            .SetEase(Ease.OutBack)
            .SetUpdate(true);
        Time.timeScale = 0;
        mask.SetActive(true);
    }
    public void CloseSetting()
    {
        settingPop.transform
            .DOScale(0, 0.2f)
            .SetEase(Ease.InBack)
            .OnComplete(() =>
            {
                // Scale returns to one before hiding, so the next open tweens from 0 to full size.
                settingPop.transform.localScale = Vector3.one;
                settingPop.SetActive(false);
                Time.timeScale = 1;
                mask.SetActive(false);
            })
            .SetUpdate(true);
    }
}
