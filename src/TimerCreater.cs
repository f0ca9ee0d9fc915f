/*
 * Instantiates CloneTemp once at this object's position and rotation and keeps it across scene
 * loads. The static IsHaveUsed flag makes every later Awake of this component skip the spawn.
 */
using UnityEngine;

public class TimerCreater : MonoBehaviour
{
    public GameObject CloneTemp;

    public static bool IsHaveUsed;
    GameObject clone;
    void Awake()
    {
        if (!IsHaveUsed)
        {
            clone = Instantiate(CloneTemp, transform.position, transform.rotation);
            IsHaveUsed = true;
            DontDestroyOnLoad(clone.transform.gameObject);
        }
    }


}
