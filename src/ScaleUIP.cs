/*
 * Pulses the parent transform up by ten percent and back when this object's Button is clicked,
 * using unscaled time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ScaleUIP : MonoBehaviour 
{
	private Vector3 scale = new Vector3(1,1,1);
    void OnEnable()
    {
        // Removing first keeps repeated enables from stacking duplicate listeners.
        GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        GetComponent<Button>().onClick.AddListener(OnButtonClick);
    	scale = transform.parent.localScale;
    }

    public void OnButtonClick()
    {
    	transform.parent.DOScale(new Vector3(scale.x*1.1f,scale.y*1.1f,scale.z*1.1f),0.15f).OnComplete(() =>{transform.parent.DOScale(scale,0.15f).SetUpdate(true);}).SetUpdate(true);
    }
}
