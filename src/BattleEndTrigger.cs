/*
 * Ends the battle when a brick reaches this trigger, calling Settle(false) if the brick's moveToMe
 * flag is set and Settle(true) otherwise.
 */
using UnityEngine;

public class BattleEndTrigger : MonoBehaviour
{
    
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Brick")
        {
            if (coll.GetComponent<BattleBrick>().moveToMe)
            {
                Battle.Instance.Settle(false);
            }
            else
            {
                Battle.Instance.Settle(true);
            }
           
        }
    }
}
