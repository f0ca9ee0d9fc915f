/*
 * Component whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class Other_Move : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
