/*
 * Opens the shop when this collider is clicked. The click is ignored while Gold.popCount is above
 * zero or while any tutorial guide is running, including the auto-merge and battle guides.
 * Otherwise it calls ShootShop3D.OnShopBtn and plays a medium haptic.
 */
using UnityEngine;

public class ShootShopShop_Button : MonoBehaviour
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
        ShootShop3D.Instance.OnShopBtn();
        MultiHaptic.HapticMedium();
    }
}
