/*
 * Exposes two assigned popup objects through a static instance set in Awake.
 */
using UnityEngine;

public class PopManager : MonoBehaviour
{
    static PopManager instance;
    public static PopManager Instance { get { return instance; } }
    public GameObject MergePop, TrashcanPop;
    void Awake()
    {
        instance = this;
    }
}
