/*
 * Sets the target frame rate to 60 once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    void Start()
    {
        Application.targetFrameRate = 60;
    }

    void Update()
    {
      
    }
}
