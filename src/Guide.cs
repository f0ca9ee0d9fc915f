using UnityEngine;

/// <summary>
/// 新手引导遮罩：the mask's opening is moved over the current step's target.
/// </summary>
public class Guide : MonoBehaviour
{
    public RectTransform hole;//遮罩镂空处

    public void SetTarget(RectTransform target)
    {
        hole.position = target.position;
        hole.sizeDelta = target.sizeDelta;
    }
}
