/*
 * Buys the fort at the 1-based FortLevel for gold when the platform has room, and otherwise shows
 * the full tip. It charges ShopManager's current price for that fort, bumps its buy counter, and
 * stores the next price as base × growth^(buyTime+1) × addition, with growth 1.07 for level 1 and
 * 1.175 otherwise. For example, a base of 100 at level 1 with buyTime 2 and addition 1 gives
 * 100×1.07³ ≈ 122.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipPurchase : MonoBehaviour
{
    [HideInInspector]
    public int FortLevel;

    public void OnPurchaseBtn()
    {
        if (!Plantform3D.Instance.CheckFullFort())
        {

            int flag = PlayerPrefs.GetInt("FortLevelUp", 0);
            int curFortLV = PlayerPrefs.GetInt("maxFortLv", 1);
            FortGenerate3D.Instance.GenerateFort(FortManager3D.Instance.forts[FortLevel - 1].gameObject);
            int buyTime = PlayerPrefs.GetInt("buyTimes" + (FortLevel - 1), 0);
            PlayerPrefs.SetInt("buyTimes" + (FortLevel - 1), buyTime + 1);
            Gold.Instance.UseGold(ShopManager.Instance.fortCurPrice[FortLevel - 1]);

            float price;
            float addition = ShopManager.Instance.downAddition[PlayerPrefs.GetInt("downLevel", 1) - 1];
            if (FortLevel == 1)
            {
                price = ShopManager.Instance.fortInitPrice[0] * Mathf.Pow(1.07f , buyTime+1)*addition;
            }
            else
            {

                price = ShopManager.Instance.fortInitPrice[FortLevel - 1] * Mathf.Pow(1.175f , buyTime + 1) * addition;
            }
            ShopManager.Instance.fortCurPrice[FortLevel - 1] = price;

            transform.Find("button").Find("price").GetComponent<Text>().text = "$" + Conversion.StringUnit(price);
            ShopManager.Instance.CheckBtn();
            Plantform3D.Instance.SaveFort();

            // Uses the same range check as OnBuyBtn and advances the level-up offer counter, but
            // here only the counter changes.
            if (FortLevel < curFortLV - 5 && FortLevel > curFortLV - 10 && FortLevel > 0)
            {
                PlayerPrefs.SetInt("FortLevelUp", flag+1);
            }

        }
        else
        {
            TipPop.Instance.ShowFull();
        }
        
    }



}
