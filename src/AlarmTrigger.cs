/*
 * Starts the shared Alarm when a collider tagged "Brick" enters this trigger.
 */
using UnityEngine;

public class AlarmTrigger : MonoBehaviour
{
    
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Brick")
        {
            Alarm.Instance.StartAlarm();
        }
    }
}
