/*
 * Gives a button a light haptic pulse on click while the Taptic preference is 1, its default.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapticUI : MonoBehaviour
{
    void OnEnable()
    {
        // Removing first stops repeated enables from stacking duplicate listeners.
        gameObject.GetComponent<Button>().onClick.RemoveListener(OnButtonClick);
        gameObject.GetComponent<Button>().onClick.AddListener(OnButtonClick);

    }
    //震动
    public void OnButtonClick()
    {
        if (PlayerPrefs.GetInt("Taptic", 1) == 1)
        {
            MultiHaptic.HapticLight();
        }
    }
}
