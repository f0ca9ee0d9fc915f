/*
 * Debug panel whose buttons read numbers from child InputFields named "star", "rand" and "gold"
 * and pass them to the diamond, league and gold singletons. Other buttons write PlayerPrefs flags
 * that raise the fort and unlock levels, or show the holiday panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Cheat : MonoBehaviour
{
    public void GetStar()
    {
        if(this.transform.Find("star").GetComponent<InputField>().text == "")
        {
            return;
        }
        // An empty field returns early, but any other non-numeric text makes int.Parse throw a
        // FormatException.
        int vale = int.Parse(this.transform.Find("star").GetComponent<InputField>().text);
        Diamond.Instance.GetDiamond(vale);
    }

    public void ChooseLevel()
    {
        if(this.transform.Find("rand").GetComponent<InputField>().text == "")
        {
            return;
        }
        int value = int.Parse(this.transform.Find("rand").GetComponent<InputField>().text);
        // Values above 45 are capped, so entering 60 calls SetLeague(45). Lower values, negatives
        // included, pass through unchanged.
        if(value > 45)
        {
            value = 45;
        }
        League.Instance.SetLeague(value);
    }

    public void GetGold()
    {
        if (this.transform.Find("gold").GetComponent<InputField>().text == "")
        {
            return;
        }
        float value = float.Parse(this.transform.Find("gold").GetComponent<InputField>().text);
        Gold.Instance.GetGold(value);
    }

    public void UnlockShop()
    {
        PlayerPrefs.SetInt("maxFortLv", 50);
    }

    public void UnlockChallenge()
    {
        PlayerPrefs.SetInt("ChallengeCheat", 1);
        PlayerPrefs.SetInt("maxUnLockLv", 50);
    }

    public void ResetGame()
    {
        // Every saved key is removed first, then the active scene is reloaded by name so it starts
        // again from the cleared data.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnBackBtn()
    {
        this.gameObject.SetActive(false);
    }

    public void Cross()
    {    
        TTADManager.Instance.ShowCross(1, 1);
        Debug.Log("showcross");
    }

    public void ShowGuoqing()
    {
        PlayerPrefs.SetInt("guoqing", 1);
        GuoQing.Instance.ShowHideGuoqing();
    }
}
