/*
 * Creates the listed prefabs once per application run and keeps them across scene loads. The
 * static flag outlives scene changes, so later copies of this component only reassign Instance.
 */
using UnityEngine;

public class InstanceCreator : MonoBehaviour
{
    private static InstanceCreator instance;
    public static InstanceCreator Instance
    {
        get
        {
            return instance;
        }
    }
    public bool GooglePlay;
    public GameObject[] instances;
    public static bool IsHaveUsed;
    /// <summary>
    /// Holds only the most recent clone, since the loop overwrites it.
    /// </summary>
    GameObject clone;

    private void Awake()
    {
        instance = this;
        if (!IsHaveUsed)
        {
            for (int i = 0; i < instances.Length; i++)
            {
                clone = Instantiate(instances[i], transform.position, transform.rotation);
                DontDestroyOnLoad(clone);
            }
            IsHaveUsed = true;
        }
    }
}
