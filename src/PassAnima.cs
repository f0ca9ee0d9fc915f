/*
 * Plays a one-second transition when enabled: every object tagged "fort" fades out and back, two
 * black bars close in and reopen, and an overlay image darkens and then clears.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PassAnima : MonoBehaviour
{
    public Transform blackUp;
    public Transform blackDown;
    public Image image;
    public GameObject[] forts;
    void OnEnable()
    {
        forts = GameObject.FindGameObjectsWithTag("fort");

        for (int i = 0; i < forts.Length; i++)
        {
            SpriteRenderer sr = forts[i].GetComponent<SpriteRenderer>();
            // Captured before the tween so the closure restores each sprite's own colour after the
            // 0.8 s fade.
            Color c = sr.color;
            sr.DOColor(Color.clear, 0.8f).OnComplete(() =>
            {
                sr.DOColor(c, 0.2f);
            });
        }

        // Saved first because the return tweens need these after the first move has changed
        // localPosition.
        float upPos = blackUp.localPosition.y;
        float downPos = blackDown.localPosition.y;

        blackUp.DOLocalMoveY(blackUp.localPosition.y - Screen.height * 1f / 3f, 0.5f).OnComplete(() =>
        {
            blackUp.DOLocalMoveY(upPos, 0.5f);
        });

        blackDown.DOLocalMoveY(blackDown.localPosition.y + Screen.height * 2f / 3f, 0.5f).OnComplete(() =>
        {
            blackDown.DOLocalMoveY(downPos, 0.5f);
        });

        image.DOColor(Color.black, 0.5f).OnComplete(() =>
        {
            image.DOColor(Color.clear, 0.5f);
        });

    }
}
