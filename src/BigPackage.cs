/*
 * Opens a package when it is clicked, but only while no popup is counted on Gold and no guide step
 * is running; the click is passed to PackageManager with the stored object and slot index.
 */
using UnityEngine;

public class BigPackage : MonoBehaviour
{
    [HideInInspector]
    public GameObject go;
    [HideInInspector]
    public int index;

    private void OnMouseDown()
    {
        if (Gold.Instance.popCount > 0)
        {
            return;
        }
        if (GuideManager.Instance.mergeGuiding ||
          GuideManager.Instance.dragGuiding ||
          GuideManager.Instance.automergeGuiding ||
          GuideManager.Instance.aimGuiding ||
          GuideManager.Instance.speedupGuiding ||
          GuideManager.Instance.ufoGuiding ||
          GuideManager.Instance.challengeGuiding ||
          GuideManager.Instance.turntableGuiding ||
          GuideManager.Instance.rankupGuiding ||
          GuideManager.Instance.bankGuiding ||
          GuideManager.Instance.battleGuiding
          )
        {
            return;
        }

        PackageManager.Instance.OnBigClick(go, index);
        // The opening effect is spawned at the package, turned -90 degrees about X, and destroyed
        // after 2 seconds.
        Destroy(Instantiate(PSManager.Instance.PackageOpen, transform.position, Quaternion.Euler(-90, 0, 0)), 2);
        AudioManager.Instance.PlayAudio("package");
    }
}
