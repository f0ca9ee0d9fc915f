/*
 * Opens the auto-merge popup when this collider is clicked. The click is ignored while
 * Gold.popCount is above zero or while any tutorial guide other than the auto-merge guide is
 * running. If the auto-merge guide is active, the click completes it: it records "AutoGuide" as
 * done, stops the guide, sets time scale back to 1 and shows the popup's free button before
 * opening the popup.
 */
using UnityEngine;

public class Automerge_3DBtn : MonoBehaviour
{
    private void OnMouseDown()
    {
        if (Gold.Instance.popCount > 0)
        {
            return;
        }
        if (GuideManager.Instance.buyGuiding ||
            GuideManager.Instance.mergeGuiding ||
             GuideManager.Instance.dragGuiding ||
              GuideManager.Instance.trashGuiding ||
              GuideManager.Instance.aimGuiding ||
              GuideManager.Instance.speedupGuiding ||
              GuideManager.Instance.ufoGuiding ||
              GuideManager.Instance.challengeGuiding ||
              GuideManager.Instance.turntableGuiding ||
              GuideManager.Instance.rankupGuiding ||
              GuideManager.Instance.bankGuiding||
              GuideManager.Instance.battleGuiding )
        {
            return;
        }
        // Auto-merge guiding is left out of the blocking list above, so this button is the one
        // click that can finish that guide.
        if (GuideManager.Instance.automergeGuiding)
        {
            PlayerPrefs.SetInt("AutoGuide", 1);
            GuideManager.Instance.StopAutoGuide();
            Time.timeScale = 1;
            AutoMergePop.Instance.freeBtn.SetActive(true);
        }

        AutoMergePop.Instance.OnOpenBtn();
        MultiHaptic.HapticMedium();
    }
}
