/*
 * The transition after a battle. It fades the mask in over 0.3 s, then exits the battle and
 * reopens the regular battle unless a gauntlet was running. It clears the gauntlet flag,
 * reschedules the gauntlet button for 250 to 349 s, and fades out on unscaled time before
 * deactivating itself. The battle unlock popup shows only the first time, guarded by
 * "BattleUnlock".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BettleSettleMask : MonoBehaviour
{
    public Image mask;
    public GameObject battleUnlock;
    public GameObject battle; 
    private void OnEnable()
    {
        mask.DOFade(1, 0.3f).OnComplete(() =>
        {
            Battle.Instance.ExitBattle();
            if (Gauntlet.Instance.gauntlet==false)
            {
                Battle.Instance.OpenBattle();
            }
            Gauntlet.Instance.gauntlet = false;
            Gauntlet.Instance.DelayShowBtn(Random.Range(250, 350));
            mask.DOFade(0, 0.3f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            }).SetUpdate(true);
            if (PlayerPrefs.GetInt("BattleUnlock",0)==0)
            {
                battleUnlock.SetActive(true);
                PlayerPrefs.SetInt("BattleUnlock", 1);
            }
        });
    }
}
