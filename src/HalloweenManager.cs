/*
 * Runs a popup where a counter saved under HalloweenNumber is spent on reward tiers that grant
 * diamonds. EnterHalloween pauses time, opens the popup and rebuilds text and buttons from
 * PlayerPrefs, while ExitHalloween restores time and hides it. Each tier's claimed flag is saved
 * as Halloween plus its index, and ResetClaim clears those flags. popCount rises on enter and
 * falls on exit, so the calls are paired.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenManager : MonoBehaviour
{
    private static HalloweenManager instance;
    public static HalloweenManager Instance
    {
        get { return instance; }
    }

    public GameObject halloweenEnter;
    public GameObject halloweenPop;
    public Transform content;
    public Text halloweenText;
    public Button[] claimButtons;
    public GameObject[] claimedButtons;
    private int[] halloweenItem;
    private int[] starItem;

    [HideInInspector]
    public bool inHalloween;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Parallel arrays indexed by tier, cost then diamond reward, so tier 2 costs 500 and gives
        // 125.
        halloweenItem = new int[] { 100, 200, 500, 1000, 2000, 3000 };
        starItem = new int[] { 25, 50, 125, 300, 600, 999 };
        ShowHideHalloween();
    }

    public void ShowHideHalloween()
    {
        inHalloween = PlayerPrefs.GetInt("InHalloween", 0) == 1;
        halloweenEnter.SetActive(inHalloween);
        int maxFortLv = PlayerPrefs.GetInt("maxFortLv", 1);
        // The unlock overlay stays visible while the saved max fort level is below 7.
        halloweenEnter.transform.Find("unlock").gameObject.SetActive(maxFortLv < 7);
    }

    public void EnterHalloween()
    {
        Time.timeScale = 0f;
        Gold.Instance.popCount++;
        MultiHaptic.HapticMedium();
        halloweenPop.SetActive(true);
        // From() grows the content from zero, and SetUpdate(true) keeps the tween running while
        // timeScale is 0.
        content.DOScale(0f, 0.5f).From().SetEase(Ease.OutBack).SetUpdate(true);
        InitUI();
        InitClaimBtn();
    }

    public void ExitHalloween()
    {
        Time.timeScale = 1f;
        Gold.Instance.popCount--;
        MultiHaptic.HapticMedium();
        // Scale is reset to one after hiding so the next From() tween ends at full size.
        content.DOScale(0f, 0.5f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            content.localScale = Vector3.one;
            halloweenPop.SetActive(false);
        });
    }

    void InitUI()
    {
        halloweenText.text = Conversion.StringUnit(PlayerPrefs.GetInt("HalloweenNumber", 0));
    }

    void InitClaimBtn()
    {
        for (int i = 0; i < claimButtons.Length; i++)
        {
            if (PlayerPrefs.GetInt("Halloween" + i, 0) == 0)
            {
                // Copies the index so each listener captures its own tier, not the shared loop
                // variable.
                int ix = i;
                claimButtons[ix].onClick.RemoveAllListeners();
                claimButtons[ix].onClick.AddListener(() =>
                {
                    int num = PlayerPrefs.GetInt("HalloweenNumber", 0);

                    // With 700 stored, tier 2 leaves 200, awards 125 diamonds and saves the tier
                    // as claimed.
                    if (num >= halloweenItem[ix])
                    {
                        int num2 = num - halloweenItem[ix];
                        PlayerPrefs.SetInt("HalloweenNumber", num2);
                        halloweenText.text = Conversion.StringUnit(num2);
                        Diamond.Instance.GetDiamond(starItem[ix]);
                        PlayerPrefs.SetInt("Halloween" + ix, 1);
                        FlyDiamond.Instance.IAP_Star(halloweenPop.transform);
                        claimedButtons[ix].SetActive(true);
                        TTADManager.Instance.Get_Coins(starItem[ix], "Halloween");
                    }
                    else
                    {
                        TipPop.GenerateTip("南瓜数量不足", 1f);
                    }
                });
                // Claimed tiers skip this branch and get no new listener.
                claimedButtons[i].SetActive(false);
            }
            else
            {
                claimedButtons[i].SetActive(true);
            }
        }
    }

    public void ResetClaim()
    {
        for (int i = 0; i < claimButtons.Length; i++)
        {
            PlayerPrefs.SetInt("Halloween" + i, 0);
        }
    }

}
