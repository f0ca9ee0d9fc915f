using UnityEngine;
using DG.Tweening;

public class StarShop : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Starts parked at y = 2436, off screen, until opened.
        transform.localPosition = new Vector3(transform.localPosition.x, 2436f, transform.localPosition.z);
    }

    public void OnBackBtn()
    {
        transform.DOLocalMoveY(2436f, 0.3f).SetUpdate(true);
        // Resumes the game at once, while the exit slide runs on unscaled time.
        Time.timeScale = 1;
    }
}
