/*
 * Schedules and presents battle invitations. The button first appears 150 s after Start and is
 * rescheduled after each cancel or settlement. OpenGauntlet pauses the game with time scale 0,
 * animates the popup on unscaled time and builds a random "Captain_" name for the localized text.
 * Accepting resumes play, enters the gauntlet and sets the gauntlet flag that BettleSettleMask
 * reads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Gauntlet : MonoBehaviour
{
    public GameObject gauntletPop;
    public GameObject gauntletBtn;
    public GameObject battle;
    public GameObject battleUnlock;
    private static Gauntlet instance;
    public static Gauntlet Instance { get { return instance; } }
    public Text content;
    [HideInInspector]
    public string ioName;
    [HideInInspector]
    public bool gauntlet;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        DelayShowBtn(150);
    }
    public void DelayShowBtn(int time)
    {
        // Cancelling first keeps only one ShowBtn pending, so a new delay replaces an older one.
        CancelInvoke("ShowBtn");
        Invoke("ShowBtn", time);
    }
    public void ShowBtn()
    {
        // While the battle object is inactive, another call is queued 250 s later, but the button
        // is still shown now.
        if (!battle.activeSelf)
        {
            DelayShowBtn(250);
        }
        gauntletBtn.SetActive(true);
        gauntletBtn.transform.DOScale(0, 0.3f).From().SetEase(Ease.OutBack).SetUpdate(true);
    }

    public void OpenGauntlet()
    {
        Time.timeScale = 0;
        gauntletPop.SetActive(true);
        gauntletPop.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);
        gauntletBtn.SetActive(false);

        // Random.Range with ints excludes the upper bound, so the length passed is 5 to 9.
        ioName = "Captain_" + Battle.GetRandomString(Random.Range(5, 10), true, true, true, false, "");
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            content.text = "你收到来自<color=#2BF8FE>" + ioName + "</color>的挑战书，是否接受挑战!";
        }
        else
        {
            content.text = "Receive a Battle Invitation from <color=#2BF8FE>" + ioName + "</color>, accept or reject ?";
        }
        // Opening the invitation completes the battle guide, saved as "BattleGuide".
        if (GuideManager.Instance.battleGuiding)
        {
            PlayerPrefs.SetInt("BattleGuide", 1);
            GuideManager.Instance.StopBattleGuide();
        }
    }
    public void OnSureBtn()
    {
        Time.timeScale = 1;
        gauntletPop.SetActive(false);
        // Scale goes back to 0, so the next OpenGauntlet's DOScale(1) grows the popup from
        // nothing.
        gauntletPop.transform.localScale = Vector3.zero;
        Battle.Instance.EnterGauntlet();
        gauntlet = true;
    }
    public void OnCancelBtn()
    {
        Time.timeScale = 1;
        gauntletPop.SetActive(false);
        gauntletPop.transform.localScale = Vector3.zero;
        DelayShowBtn(Random.Range(250, 350));
        if (!battle.activeSelf)
        {
            battleUnlock.SetActive(true);
        }

    }

}
