/*
 * Fades the first child Image and Text in from transparent over 0.2 seconds, ignoring time scale,
 * each time the object is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class StarAnima : MonoBehaviour {

    private void OnEnable()
    {
            DOTweenModuleUI.DOFade(GetComponentInChildren<UnityEngine.UI.Image>(), 0, 0.2f).From().SetUpdate(true);

            DOTweenModuleUI.DOFade(GetComponentInChildren<UnityEngine.UI.Text>(), 0, 0.2f).From().SetUpdate(true);
        

    }

}
