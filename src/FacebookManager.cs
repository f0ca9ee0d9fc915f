/*
 * Empty component: its start, callback and pause methods have no bodies.
 */
using UnityEngine;

public class FacebookManager : MonoBehaviour
{  
    void Start()
    {

    }

    private void InitCallback()
    {
    }


    private void OnHideUnity(bool isGameShown)
    {

    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }


}
