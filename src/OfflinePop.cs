/*
 * Shows the star price on the offline reward popup and checks whether a rewarded video is ready
 * before handing off to OfflineReward for the ad choice. OnAdBtn shows the loading object and
 * starts the check, which polls every half real second and hides loading again on success or on
 * timeout.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePop : MonoBehaviour
{
    public Transform adBtn, starBtn;
    public GameObject loading;

    public Text starText;
    void OnEnable()
    {
        var starPrice = ShopManager.Instance.GetStarPrice();
        starText.text = starPrice.ToString();
        ShopManager.Instance.commonStar.SetActive(true);
    }
    /// <summary>
    /// Greys a button out by disabling clicks and setting alpha 0.25 on its image and on the
    /// children "Text", "Image" and, if present, "number". A missing "Text" or "Image" child
    /// throws.
    /// </summary>
    void CloseBtn(Transform trans)
    {
        trans.GetComponent<Button>().interactable = false;
        trans.GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
        trans.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1, 0.25f);
        trans.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
        if (trans.Find("number"))
            trans.Find("number").GetComponent<Text>().color = new Color(1, 1, 1, 0.25f);
    }

    public void OnAdBtn()
    {
        loading.SetActive(true);
        StartCoroutine(CheckOfflineAD());
    }

    IEnumerator CheckOfflineAD()
    {
        float time = 0;
        while (true)
        {
            if (TTADManager.Instance.couldShow || AdMobManager.Instance.rewardBasedVideo.IsLoaded())
            {
                OfflineReward.Instance.GetAdOfflineReward();
                loading.SetActive(false);
                yield break;
            }
            time += 0.5f;
            // time is raised before this test, so the 12th check reaches 6.0 and gives up after
            // about 5.5 real seconds of polling.
            if (time > 5.5f)
            {
                TipPop.GenerateTip("Please check your network connection", 1f);
                yield return new WaitForSecondsRealtime(1f);
                loading.SetActive(false);
                yield break;
            }
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
