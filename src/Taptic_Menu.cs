/*
 * Persists a taptic on/off flag under the "Taptic" PlayerPrefs key, which defaults to on. OnEnable
 * shows the open or close sprite for the saved value. Each button press flips the flag, swaps the
 * sprite and saves it immediately.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Taptic_Menu : MonoBehaviour
{
    public Sprite open;
    public Sprite close;

    int state = 1;

    private void OnEnable()
    {
        state = PlayerPrefs.GetInt("Taptic", 1);
        if (state == 1)
        {
            this.GetComponent<Image>().sprite = open;
        }
        else
        {
            this.GetComponent<Image>().sprite = close;
        }
    }

    public void OnTapticBtn()
    {
        if (state == 1)
        {
            state = 0;
            this.GetComponent<Image>().sprite = close;
        }
        else
        {
            state = 1;
            this.GetComponent<Image>().sprite = open;
        }
        PlayerPrefs.SetInt("Taptic", state);
    }
}
