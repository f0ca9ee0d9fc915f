/*
 * A scene-wide singleton holding the targeting_self flag. Awake assigns the instance, so the last
 * component to wake is the one used.
 */
using UnityEngine;

public class BattleTargeting : MonoBehaviour
{
    private static BattleTargeting instance;
    public static BattleTargeting Instance { get { return instance; } }

    [HideInInspector]
    public bool targeting_self;

    private void Awake()
    {
        instance = this;
    }
}
