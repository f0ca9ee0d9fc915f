/*
 * Keeps a star counter for an event panel that is shown only when the PlayerPrefs key guoqing is
 * 1, and displays it as "+N". It also copies the count into a popup that scales in with DOTween.
 * The count lives only in memory.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GuoQing : MonoBehaviour
{
    private static GuoQing instance;
    public GameObject guoqing;
    public Text starNumber;
    /// <summary>
    /// Counts UpdateStarNumber calls since the last reset. It is reset only in Start and when
    /// ShowHideGuoqing shows the panel.
    /// </summary>
    private int number;
    public GameObject pop;
    public Text popNumber;
    public static GuoQing Instance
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
    private void Start()
    {
        starNumber.text = "+0";
        number = 0;
    }
    public void ShowHideGuoqing()
    {
        // Hiding the panel leaves the count as it is. Only showing the panel clears it.
        if (PlayerPrefs.GetInt("guoqing",0)==1)
        {
            number = 0;
            starNumber.text = "+0";
            guoqing.SetActive(true);
        }
        else
        {
            guoqing.SetActive(false);
        }
    }

    public void UpdateStarNumber()
    {
        number++;
        starNumber.text = "+" + number;
    }
    public void ShowHideStarText(bool show)
    {
        starNumber.gameObject.SetActive(show);
    }
    public void OpenPop()
    {
        popNumber.text = "+" + number;
        pop.SetActive(true);
        // From() makes the popup grow from scale 0 to its current scale over 0.3 s, and OutBack
        // makes it overshoot slightly before it settles.
        pop.transform.DOScale(0,0.3f).SetEase(Ease.OutBack).From();
        
    }
    public void ClosePop()
    {
        pop.SetActive(false);
    }
}
