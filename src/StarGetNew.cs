/*
 * Slides the star shop panel to local Y 0 with an unscaled 0.3 s tween, shows the saved star count
 * and pauses the game. When the slide finishes, it closes the fort shop through ShootShop3D and
 * then applies timeScale 0 again after that call.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StarGetNew : MonoBehaviour
{
    public GameObject starShop;
    public Text starText;
    public Transform generateStarPos;

    public void OpenStarNew()
    {
        starShop.transform.DOLocalMoveY(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {

            ShootShop3D. Instance.OnShopBackBtn ();
            Time.timeScale = 0;
        });
        int star = PlayerPrefs.GetInt("star", 0);
        starText.text = star.ToString();
        Time.timeScale = 0;



    }


}
