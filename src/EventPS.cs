/*
 * Makes this object pulse forever with a looping punch-scale tween started in Start.
 */
using DG.Tweening;
using UnityEngine;

public class EventPS : MonoBehaviour
{
    private void Start()
    {
        transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f,3).SetLoops(-1,LoopType.Yoyo);
    }
}
