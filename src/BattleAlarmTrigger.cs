/*
 * Sends a brick that enters this trigger to one of the two battle warnings, chosen by the brick's
 * moveToMe flag: true starts the main alarm and false starts the io alarm.
 */
using UnityEngine;

public class BattleAlarmTrigger : MonoBehaviour
{
    
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Brick")
        {
            if (coll.GetComponent<BattleBrick>().moveToMe)
            {
                BattleAlarm.Instance.StartAlarm();
            }
            else
            {
                BattleAlarm.Instance.IOStartAlarm();
            }
            
        }
    }
}
