/*
 * When a Brick-tagged collider enters this trigger, clears the whole screen through Progress.
 */
using UnityEngine;

public class DestroyTriiger : MonoBehaviour
{
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Brick")
        {
            Progress.Instance.AllScreenKill(true);
        }

    }
}
