/*
 * Keeps the player's star count in PlayerPrefs under "star" and copies it to two UI Text labels
 * and a TextMesh whenever it changes. Awake publishes one instance through Instance, which other
 * scripts use to add, spend or refresh the count. It also opens and closes a star gift panel with
 * fade and scale tweens that run on unscaled time. A flag makes a second open do nothing until the
 * close animation has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Diamond : MonoBehaviour
{
    public Text diamond;
    public Text diamond2;
    public TextMesh diamondMesh;
    public GameObject starGift;
    public Image starGiftBG;

    private static Diamond instance;
    public static Diamond Instance
    {
        get { return instance; }
    }

    private bool starGiftShowing;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdateDiamond();
    }

    public void GetDiamond(int number)
    {
        int t = PlayerPrefs.GetInt("star", 0);
        t += number;

        // Only diamond is null-checked, so diamond2 must be assigned whenever diamond is.
        if (diamond != null)
        {
            diamond.text = t.ToString();
            diamond2.text = t.ToString();
        }

        if (diamondMesh != null)
        {
            diamondMesh.text = t.ToString();
        }

        PlayerPrefs.SetInt("star", t);

        // Shop prices are refreshed only while the shop panel is open.
        if (ShootShop3D.Instance && ShootShop3D.Instance.shop.activeSelf)
        {
            ShopManager.Instance.UpdateShop();
        }
    }

    public void UseDiamond(int number)
    {
        int t = PlayerPrefs.GetInt("star", 0);

        // The balance is not clamped here; OnStarBtn checks it before calling.
        t -= number;

        if (diamond != null)
        {
            diamond.text = t.ToString();
            diamond2.text = t.ToString();
        }

        if (diamondMesh != null)
        {
            diamondMesh.text = t.ToString();
        }

        PlayerPrefs.SetInt("star", t);
    }

    public void UpdateDiamond()
    {
        int t = PlayerPrefs.GetInt("star", 0);

        if (diamond != null)
        {
            diamond.text = t.ToString();
            diamond2.text = t.ToString();
        }

        if (diamondMesh != null)
        {
            diamondMesh.text = t.ToString();
        }
    }

    public void OpenStarGift()
    {
        if (starGiftShowing)
        {
            return;
        }

        starGiftShowing = true;
        starGiftBG.gameObject.SetActive(true);

        // From() plays the tween in reverse, so the background fades in from transparent to its
        // current alpha. SetUpdate(true) keeps it running while Time.timeScale is 0.
        starGiftBG.DOFade(0, 0.2f).From().SetUpdate(true);
        starGift.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetUpdate(true);

        ShopManager.Instance.commonStar.SetActive(true);
    }
    
    public void CloseStarGift()
    {
        starGiftBG.DOFade(0, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            // Restores the alpha to 200/255 so the next From() fade ends at that level again.
            starGiftBG.color = new Color(starGiftBG.color.r, starGiftBG.color.g, starGiftBG.color.b, 200.0f / 255.0f);
            starGiftBG.gameObject.SetActive(false);

            // The flag is cleared only after the fade completes, so OpenStarGift does nothing
            // while the panel is closing.
            starGiftShowing = false;
        });

        starGift.transform.DOScale(0, 0.2f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            starGift.transform.localScale = new Vector3(1, 1, 1);
        });

        ShopManager.Instance.commonStar.SetActive(false);
    }
}
