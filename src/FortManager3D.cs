/*
 * Singleton that gives other scripts the forts transforms through Instance, set in Awake.
 */
using UnityEngine;

public class FortManager3D : MonoBehaviour
{
    private static FortManager3D instance;
    public static FortManager3D Instance
    {
        get
        {
            return instance;
        }
    }

    public Transform[] forts;

    private void Awake()
    {
        instance = this;
    }
}
