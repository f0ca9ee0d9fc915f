/*
 * Each enable grows the ring to 1.2 and fades it out. After 0.5 s it restores scale 0.6 and full
 * alpha for its next use, then returns itself to the pool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleCircle : MonoBehaviour
{
	public Image image;

	private void OnEnable()
	{
		base.transform.DOScale(1.2f, 0.4f);
		image.DOFade(0f, 0.5f);
		Invoke("DestroyGO", 0.5f);
	}

	private void DestroyGO()
	{
		base.transform.localScale = 0.6f * Vector3.one;
		image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
		MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(base.gameObject);
	}
}
