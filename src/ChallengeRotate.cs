/*
 * Spins two rings in opposite directions at 45 degrees per second, forever, on unscaled time, so
 * they keep turning while the game is paused. Rotations are reset on enable and tweens are killed
 * on disable, so tweens do not pile up when the object is enabled again.
 */
using DG.Tweening;
using UnityEngine;

public class ChallengeRotate : MonoBehaviour
{
    public Transform outside;
    public Transform inside;
    private void OnEnable()
    {
        outside.localRotation = Quaternion.Euler(0, 0, 0);
        inside.localRotation = Quaternion.Euler(0, 0, 0);

        outside.DOLocalRotate(new Vector3(0, 0, 45), 1).SetEase(Ease.Linear).SetUpdate(true).SetLoops(-1, LoopType.Incremental);
        inside.DOLocalRotate(new Vector3(0, 0, -45), 1).SetEase(Ease.Linear).SetUpdate(true).SetLoops(-1, LoopType.Incremental);
    }

    private void OnDisable()
    {
        outside.DOKill();
        inside.DOKill();
    }
}
