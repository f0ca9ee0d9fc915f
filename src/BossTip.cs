/*
 * When enabled, fades the Text alpha up over 1 s and down over 1 s, repeated three times at
 * 2-second intervals. It then restores the original colour and deactivates itself. Disabling the
 * object stops the sequence.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BossTip : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine("Fade");
    }

    void OnDisable()
    {
        StopCoroutine("Fade");
    }

    IEnumerator Fade()
    {
        Text text = GetComponent<Text>();
        Color originalColor = text.color;
        for (int i = 0; i <= 2; i++)
        {
            text.DOColor(new Color(originalColor.r, originalColor.g, originalColor.b, 1), 1f).OnComplete(() =>
            {
                text.DOColor(new Color(originalColor.r, originalColor.g, originalColor.b, 0), 1f);
            });
            yield return new WaitForSeconds(2f);
        }
        text.color = originalColor;
        gameObject.SetActive(false);
    }
}
