/*
 * Opens the speed-up popup when this collider is clicked, behind the same popup and guide checks
 * as the other 3D buttons. Speed-up guiding is left out of the blocking list, so this click can
 * complete that guide. It records "SpeedUpGuide", stops the guide, sets time scale to 1 and shows
 * the free button.
 */
using UnityEngine;

public class SpeedUp_3DBtn : MonoBehaviour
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
              GuideManager.Instance.automergeGuiding ||
              GuideManager.Instance.aimGuiding ||
              GuideManager.Instance.ufoGuiding ||
              GuideManager.Instance.challengeGuiding ||
              GuideManager.Instance.turntableGuiding ||
              GuideManager.Instance.rankupGuiding ||
              GuideManager.Instance.bankGuiding ||
              GuideManager.Instance.battleGuiding)
        {
            return;
        }
        if (GuideManager.Instance.speedupGuiding)
        {
            PlayerPrefs.SetInt("SpeedUpGuide", 1);
            GuideManager.Instance.StopSpeedUpGuide();
            Time.timeScale = 1;
            SpeedUpPop.Instance.freeBtn.SetActive(true);
        }

        ShootShop3D.Instance.OnSpeedBtn();
        // Counts the speed-up popup as open. The 3D buttons return early while popCount is above
        // zero.
        Gold.Instance.popCount++;
        SpeedUpPop.Instance.InitSpeedUp();
        MultiHaptic.HapticMedium();    
    }
}
