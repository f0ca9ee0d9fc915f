/*
 * Sends a pooled "line" trail from a brick's position to the gold counter in 0.6 s with an
 * accelerating ease, and puts it back in the pool when the tween ends. StopLine cuts short any
 * line still flying.
 */
using DG.Tweening;
using UnityEngine;
using MarchingBytes;

/// <summary>
/// A pooled gold line flies from a destroyed brick to the gold counter.
/// </summary>
public class LineGold : MonoBehaviour
{
    private static LineGold instance;
    public static LineGold Instance
    {
        get
        {
            return instance;
        }
    }

    public Transform lineParent;//金线父物体，对战时由 Battle 清理
    public Transform target;//金币计数处

    private void Awake()
    {
        instance = this;
    }

    public void GenerateLine(Transform brick)
    {
        GameObject go = EasyObjectPool.instance.GetObjectFromPool("line", brick.position, Quaternion.identity, lineParent);
        // A reused pooled object still holds its old trail, and clearing it stops a streak from
        // the last position.
        go.GetComponent<TrailRenderer>().Clear();
        go.transform.DOMove(target.position, 0.6f).SetEase(Ease.InQuad).OnComplete(() =>
        {
            EasyObjectPool.instance.ReturnObjectToPool(go);
        });
    }

    public void StopLine()
    {
        for (int i = 0; i < lineParent.childCount; i++)
        {
            GameObject go = lineParent.GetChild(i).gameObject;
            if (go.activeSelf)
            {
                // Killing the tween without completing it skips its OnComplete, so the line goes
                // back to the pool only here.
                go.transform.DOKill();
                EasyObjectPool.instance.ReturnObjectToPool(go);
            }
        }
    }
}
