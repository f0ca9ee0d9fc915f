/*
 * Static singleton holder that keeps only the last instance to run Awake.
 */
using UnityEngine;

public class ObjManager_cha : MonoBehaviour
{
    private static ObjManager_cha instance;
    public static  ObjManager_cha Instance
    {
        get
        {
            return instance;
        }
    }

  

    private void Awake()
    {
        instance = this;
    }


}
