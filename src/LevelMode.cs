/*
 * Saves idle-game timers and an offline timestamp before loading the challenge scene. It also
 * shows a challenge tip 20 seconds after CheckChallengeAfter is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelMode : MonoBehaviour
{
    public GameObject tip;
    private static LevelMode instance;
    public static LevelMode Instance
    {
        get
        {
            return instance;
        }
    }
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {

    }
   


    public void OnPlayBtn()
    {

        PlayerPrefs.SetInt("moneyTimeInt", Timer.Instance.moneyTimeInt);
        // The time is stored as DateTime.ToBinary text, so readers must parse it back with
        // DateTime.FromBinary.
        PlayerPrefs.SetString("offlineTime", System.DateTime.Now.ToBinary().ToString());
        PlayerPrefs.SetInt("AutoMergeTime", AutoMergePop.Instance.remainTime);
        SceneManager.LoadScene("Challenge3D");
        // Restores normal time in case the previous screen had paused it.
        Time.timeScale = 1.0f;
    }


    void CheckChallenge()
    {
        // Nothing changes until the drag guide is done; after that the tip shows while challenges
        // remain, with 3 assumed when none are stored.
        if(PlayerPrefs.GetInt("DragGuide", 0)==0)
        {
            return;
        }
        if (PlayerPrefs.GetInt("RemainChallenge", 3) > 0)
        {
            tip.SetActive(true);
        }
        else
        {
            tip.SetActive(false);
        }
    }

    public void CheckChallengeAfter()
    {
        // Invoke finds the method by name string, so renaming CheckChallenge breaks this call
        // silently.
        Invoke("CheckChallenge", 20f);
    }
}
