/*
 * Ends a challenge run when a brick reaches this trigger. It clears every brick, stops the alarm
 * and shooting, logs the failure and shows a fail popup whose yes button resets the scene, the
 * platforms and the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestroyTriiger_Challenge : MonoBehaviour
{
    private void OnTriggerEnter(Collider coll)
    {
        // gameover is set below, so the failure runs once and later brick entries are ignored
        // until something resets the flag.
        if (Challenge.Instance.gameover)
        {
            return;
        }

        if (coll.tag == "Brick")
        {
            GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
            foreach (GameObject brick in bricks)
            {
                brick.GetComponent<Brick_Challenge>().AllDestroied();
            }
            Alarm.Instance.StopAlarm();
            MultiHaptic.HapticHeavy();
            Challenge.Instance.gameover = true;
            TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "fail");
            AdjustManager.Instance.AdJustEvent_Challenge(Challenge.Instance.curLv.ToString(), "fail");
            GameObject failPop = Instantiate(Challenge.Instance.FailPop, GameObject.Find("Canvas").transform);
            GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall3D>().shootSwitch = false;
            // The reset runs only when the player confirms, and the popup is destroyed before the
            // scene is rebuilt.
            failPop.transform.Find("yes").GetComponent<Button>().onClick.AddListener(() =>
            {
                Destroy(failPop);
                Challenge.Instance.DestroyScene();
                Challenge.Instance.ResetPlantform();
                Challenge.Instance.UpdateUI();

                return;
            });
        }
    }
}
