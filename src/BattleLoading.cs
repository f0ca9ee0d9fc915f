using DG.Tweening;
using UnityEngine;

public class BattleLoading : MonoBehaviour
{
	private void OnEnable()
	{
		// The last enable's spin is killed, so one loop runs.
		base.transform.DOKill();
		base.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		// SetUpdate(true) keeps the spinner moving while timeScale is 0.
		base.transform.DOLocalRotate(new Vector3(0f, 0f, -45f), 0.2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo)
			.SetUpdate(isIndependentUpdate: true);
	}
}
