/*
 * Each time the object is enabled, its Rigidbody's linear and angular velocity are reset to zero.
 */
using UnityEngine;

public class CubeBehaviour : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }
}
