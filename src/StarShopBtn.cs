/*
 * Opens the star shop the same way: an unscaled slide to local Y 0, the saved star count in the
 * label, and a pause that is applied again after the fort shop is closed on arrival. GetStar plays
 * the fly effect at generateStarPos, adds the stars through Diamond, and reports the amount to the
 * TTAD and Adjust managers with source "Recharge".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StarShopBtn : MonoBehaviour
{
    public GameObject starShop;
    public GameObject bundleGo;
    public GameObject adGo;
    public GameObject restoreGo;
    public Text starText;
    public Transform generateStarPos;

    public void OpenStarShop()
    {
        starShop.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            ShootShop3D.Instance.OnShopBackBtn();
            Time.timeScale = 0;
        });
        int star = PlayerPrefs.GetInt("star", 0);
        starText.text = star.ToString();
        Time.timeScale = 0;



    }

    private void GetStar(int number)
    {
        FlyDiamond.Instance.IAP_Star(generateStarPos);
        Diamond.Instance.GetDiamond(number);

        //TTAD相关
        TTADManager.Instance.Get_Coins(number, "Recharge");
        //Adjust相关
        AdjustManager.Instance.AdJustEvent_GetStar(number, "Recharge");
    }

    private IEnumerator OnBackBtn()
    {
        // Waits in real time because timeScale is 0 while the panel is open, then slides the panel
        // up by Screen.height and resumes the game.
        yield return new WaitForSecondsRealtime(0.1f);
        starShop.transform.DOLocalMoveY(Screen.height, 0.3f).SetUpdate(true);
        Time.timeScale = 1;
    }
}
