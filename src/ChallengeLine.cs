/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class ChallengeLine : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
