/*
 * Reports to the Eventt singleton whether this renderer is seen by any camera.
 */
using UnityEngine;

public class CheckUfoVisible : MonoBehaviour
{
    private void OnBecameVisible()
    {
        Eventt.Instance.inCamera = true;
    }
    private void OnBecameInvisible()
    {
        Eventt.Instance.inCamera = false;
    }
}
