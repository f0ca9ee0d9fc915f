/*
 * On each click the attached button grows to 1.1 times its scale and shrinks back over 0.3 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScaleUI : MonoBehaviour
{
    Vector3 scale = Vector3.one;

    void OnEnable()
    {
        // Removing first stops re-enabling from registering the handler twice.
        GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        GetComponent<Button>().onClick.AddListener(OnButtonClick);
        scale = transform.localScale;
    }
    public void OnButtonClick()
    {
        // SetUpdate(true) lets this run while timeScale is 0.
        transform.DOScale(new Vector3(scale.x * 1.1f, scale.y * 1.1f, scale.z * 1.1f), 0.15f).SetUpdate(true).OnComplete(() =>
        {
            transform.DOScale(scale, 0.15f).SetUpdate(true);
        });
    }
}
