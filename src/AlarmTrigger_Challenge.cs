/*
 * Starts the shared alarm each time a Brick-tagged collider enters this trigger, and counts those
 * entries.
 */
using UnityEngine;

public class AlarmTrigger_Challenge : MonoBehaviour
{
    private int brickNumber;
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Brick")
        {
            Alarm.Instance.StartAlarm();
            brickNumber++;
        }
    }
}
