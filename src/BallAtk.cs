/*
 * Holds an attack value that other code sets and reads.
 */
using UnityEngine;

public class BallAtk : MonoBehaviour
{
    [HideInInspector]
    public float atk;
}
