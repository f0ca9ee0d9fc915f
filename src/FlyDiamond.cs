/*
 * Singleton that turns destroyed bricks, trash and bosses into rewards. Brick rewards are credited
 * after a random delay, using a multiplier and a league-scaled progress update. Trash and star
 * rewards spawn DOTween-animated objects that fly toward target transforms. Gold or diamonds are
 * credited when a scale tween completes. A timed buff sets the multiplier to 5, then restores 1
 * and tells BrickGenerate to close its 5X state. Instance is assigned in Awake, so callers must
 * run after that.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyDiamond : MonoBehaviour
{
    public Transform flyGold;

    // Brick position
    public Transform generatePos;

    // Gold
    public Transform targetPos;

    // Piggy
    public Transform piggyPos;

    public Transform flyStar;
    public Transform StarPos;  // Star

    /// <summary>
    /// Reward multiplier, applied only in GetFlyGold: 1 normally and 5 while a buff coroutine runs.
    /// </summary>
    [HideInInspector] public int addtion = 1;
    private static FlyDiamond instance;

    public static FlyDiamond Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awakened component is
        // the one returned.
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void StartAddtionBuff()
    {
        StartCoroutine(AddtionBuff());
    }

    public void StartAddtionBuff(int time)
    {
        StartCoroutine(AddtionBuff(time));
    }

    IEnumerator AddtionBuff()
    {
        addtion = 5;
        // Buffs are not tracked. If two overlap, the first to finish sets the multiplier back to 1
        // and closes the 5X state while the other is still waiting.
        yield return new WaitForSeconds(120);
        addtion = 1;
        BrickGenerate.Instance.CloseBrick5X();
    }

    IEnumerator AddtionBuff(int time)
    {
        addtion = 5;
        yield return new WaitForSeconds(time);
        addtion = 1;
        BrickGenerate.Instance.CloseBrick5X();
    }

    // Get gold
    void GenerateFlyGoldWithPos(float reward, bool updateProgress)
    {
        StartCoroutine(GetFlyGold(reward, updateProgress));
    }

    IEnumerator GetFlyGold(float reward, bool updateProgress)
    {
        // The random 0.5–1 s wait staggers several payouts started in the same frame.
        yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        if (reward < 1)
        {
            // Rewards below 1 are raised to 1 before multiplying, so a reward of 0.4 under the 5X
            // buff pays 1 × 5 = 5 gold.
            reward = 1;
        }

        var temp = reward * addtion;
        Gold.Instance.GetGold(temp);

        if (updateProgress)
        {
            // Progress uses the unmultiplied reward, scaled down by league. With league 14 and
            // reward 10, the 0.2 band gives 2. League 25 or higher gives 10 × 0.01 = 0.1.
            var tmpLeague = PlayerPrefs.GetInt("league", 0);

            if (tmpLeague >= 8)
            {
                if (tmpLeague < 12)
                {
                    reward *= 0.5f;
                }
                else if (tmpLeague < 16)
                {
                    reward *= 0.2f;
                }
                else if (tmpLeague < 20)
                {
                    reward *= 0.1f;
                }
                else if (tmpLeague < 25)
                {
                    reward *= 0.03f;
                }
                else
                {
                    reward *= 0.01f;
                }
            }

            Progress.Instance.UpdateValue(reward);
        }

        // The buy button is refreshed after every credit, and the shop contents only while the
        // shop panel is active.
        ShootShop3D.Instance.UpdateBuyBtn();

        if (ShootShop3D.Instance.shop.activeSelf)
        {
            ShopManager.Instance.UpdateShop();
        }
    }

    public void DestroyBrick(float reward, bool updateProgress, bool divide)
    {
        if (divide)
        {
            // With divide set, the two loops start four independent delayed payouts, each worth
            // the full reward.
            for (int i = 0; i < 2; i++)
            {
                GenerateFlyGoldWithPos(reward, updateProgress);
            }
            for (int i = 0; i < 2; i++)
            {
                GenerateFlyGoldWithPos(reward, updateProgress);
            }
        }
        else
        {
            GenerateFlyGoldWithPos(reward, updateProgress);
        }
    }

    //Generate Gold
    void GenerateFlyGoldWithTrash(Vector3 goldPo, float offsetV3X, Transform tarPos, float reward, bool updateProgress)
    {
        Vector3 GoldGeneratePos = goldPo;
        float offsetV3Y = Random.Range(-4f, 4f);

        float time = Random.Range(0.1f, 1);
        var rotation = flyGold.rotation.eulerAngles + new Vector3(0, 0, Random.Range(0, 360));
        var flygold = Instantiate(flyGold, GoldGeneratePos, Quaternion.Euler(rotation), transform);

        // DOBlendableMoveBy moves by a relative vector, so the coin ends at the target minus the
        // random offset rather than exactly on it.
        var targetDir = tarPos.position - GoldGeneratePos;
        var offset = new Vector3(offsetV3X, 0, offsetV3Y);

        flygold.DOBlendableMoveBy(targetDir - offset, Random.Range(1.5f, 2.5f)).SetEase(Ease.InOutQuart);
        // The fade starts after 1 s and takes 1.5 s, and the coin is destroyed when it ends, 2.5 s
        // after spawning.
        flygold.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 1.5f).SetDelay(1).OnComplete(() => Destroy(flygold.gameObject));
        // Gold is credited when the 0.5–1 s scale tween completes, with the same minimum of 1, but
        // without the addtion multiplier.
        flygold.DOScale(1, Random.Range(0.5f, 1)).OnComplete(() =>
        {
            if (reward < 1)
            {
                reward = 1;
            }

            var temp = reward;
            Gold.Instance.GetGold(temp);
            ShootShop3D.Instance.UpdateBuyBtn();
        });
    }

    public void DestroyTrash(Transform GeneratePos, float reward, bool updateProgress, bool divide)
    {
        if (divide)
        {
            for (int i = 0; i < 2; i++)
            {
                // Two coins spawn 2–4 units to the right of the source and two spawn 2–4 units to
                // the left.
                Vector3 goldPo1 = GeneratePos.position + new Vector3(Random.Range(2f, 4f), Random.Range(-2f, 2f));
                GenerateFlyGoldWithTrash(goldPo1, Random.Range(-7f, 7f), targetPos, reward, updateProgress);
            }
            for (int i = 0; i < 2; i++)
            {
                Vector3 goldPo1 = GeneratePos.position + new Vector3(Random.Range(-4f, -2f), Random.Range(-2f, 2f));
                GenerateFlyGoldWithTrash(goldPo1, Random.Range(-7f, 7f), targetPos, reward, updateProgress);
            }
        }
        else
        {
            Vector3 goldPo1 = GeneratePos.position + new Vector3(Random.Range(2f, 5f), Random.Range(-4f, 4f));
            GenerateFlyGoldWithTrash(goldPo1, Random.Range(-7f, 7f), targetPos, reward, updateProgress);
        }
    }


    // Star
    void GenerateFlyStarWithPos(Vector3 goldPo, float offsetV3X, Transform tarPos)
    {
        Vector3 GoldGeneratePos = goldPo;
        float offsetV3Y = Random.Range(-0.35f, -0.25f);

        float time = Random.Range(0.1f, 1);
        var rotation = flyGold.rotation.eulerAngles + new Vector3(0, 0, Random.Range(0, 360));
        // The star is parented to the Canvas, and goldPo is applied as a local position because
        // DestroyBoss computes it relative to the canvas centre.
        var flygold = Instantiate(flyStar, GameObject.Find("Canvas").transform);
        flygold.localPosition = GoldGeneratePos;

        var targetDir = tarPos.position - GoldGeneratePos;
        var offset = new Vector3(offsetV3X, offsetV3Y, 0);

        // SetUpdate(true) runs these tweens on unscaled time, so they still play while
        // Time.timeScale is 0.
        flygold.DOMove(tarPos.position, Random.Range(1.5f, 2.5f)).SetUpdate(true).SetEase(Ease.InOutQuart).OnComplete(() => Destroy(flygold.gameObject));
        flygold.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.4f).SetDelay(1).SetUpdate(true);
        // Each star credits one diamond and reports it to both managers when its scale tween
        // finishes.
        flygold.DOScale(0.5f, Random.Range(1, 1.5f)).OnComplete(() =>
        {
            Diamond.Instance.GetDiamond(1);
            TTADManager.Instance.Get_Coins(1, "Destroy_Starbricks");
            AdjustManager.Instance.AdJustEvent_GetStar(1, "Destroy_Starbricks");
        }).SetUpdate(true);
    }

    //Generate Star
    public void DestroyBoss(Transform GeneratePos, int reward)
    {
        for (int i = 0; i < reward; i++)
        {
            // The boss's world position is converted to screen pixels and then shifted by half the
            // screen width and a height term. For a 1500×3000 screen both terms are 750, because
            // 750 / 1500 × 3000 / 2 = 750. Screen.width / 2 is integer division. The added jitter
            // is under one pixel.
            Vector3 goldPo = Camera.main.WorldToScreenPoint(GeneratePos.position) - new Vector3(Screen.width / 2, 750f / Screen.width * Screen.height / 2f, 0) + new Vector3(Random.Range(0.2f, 0.8f), Random.Range(-0.4f, 0.4f), 0);
            GenerateFlyStarWithPos(goldPo, Random.Range(-1.2f, -0.8f), StarPos);
        }
    }

    // IAP
    // Star
    void GenerateFlyStarWithPos_IAP(Vector3 goldPo, float offsetV3X, Transform tarPos)
    {
        Vector3 GoldGeneratePos = goldPo;
        float offsetV3Y = Random.Range(-0.35f, -0.25f);

        float time = Random.Range(0.1f, 1);
        var rotation = flyGold.rotation.eulerAngles + new Vector3(0, 0, Random.Range(0, 360));

        var canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            canvas = GameObject.Find("Canvas");
        }

        // These stars are visual only, since no reward is credited anywhere in this method.
        var flygold = Instantiate(flyStar, GoldGeneratePos, Quaternion.Euler(rotation), canvas.transform);

        var targetDir = tarPos.position - GoldGeneratePos;
        var offset = new Vector3(offsetV3X, offsetV3Y, 0);

        // The two blendable moves add together: targetDir − offset here plus offset over time
        // below gives a net displacement of targetDir, so the star lands on the target.
        flygold.DOBlendableMoveBy(targetDir - offset, Random.Range(1.5f, 2.5f)).SetEase(Ease.InOutQuart).OnComplete(() => Destroy(flygold.gameObject)).SetUpdate(true);
        flygold.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.4f).SetDelay(1).SetUpdate(true);
        flygold.DOBlendableMoveBy(offset, time).SetUpdate(true);
    }

    // Generate Star
    public void IAP_Star(Transform GeneratePos)
    {
        for (int i = 0; i < 10; i++)
        {
            Vector3 goldPo = GeneratePos.position + new Vector3(Random.Range(0.2f, 0.8f), Random.Range(-0.4f, 0.4f));
            GenerateFlyStarWithPos_IAP(goldPo, Random.Range(-1.2f, -0.8f), StarPos);
        }
    }

    void GenerateFlyStarWithPos_Challenge(Vector3 goldPo, float offsetV3X, Transform tarPos)
    {
        Vector3 GoldGeneratePos = goldPo;
        // As in the IAP version, the second move adds back the offset, so the star's net travel
        // ends at the target. Here the offset lies in the x–z plane.
        float offsetV3Y = Random.Range(5f, -5);

        float time = Random.Range(0.1f, 1);
        var rotation = flyGold.rotation.eulerAngles + new Vector3(0, 0, Random.Range(0, 360));
        var flygold = Instantiate(flyStar, GoldGeneratePos, Quaternion.Euler(rotation), transform);

        var targetDir = tarPos.position - GoldGeneratePos;
        var offset = new Vector3(offsetV3X, 0, offsetV3Y);

        flygold.DOBlendableMoveBy(targetDir - offset, Random.Range(1.5f, 2.5f)).SetEase(Ease.InOutQuart).OnComplete(() => Destroy(flygold.gameObject)).SetUpdate(true);
        flygold.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.4f).SetDelay(1).SetUpdate(true);
        flygold.DOBlendableMoveBy(offset, time).SetUpdate(true);
    }

    //Generate Star
    public void Challenge_Star(Transform GeneratePos)
    {
        for (int i = 0; i < 10; i++)
        {
            // The jitter is applied on x and z while y stays fixed, matching the x–z offset used
            // by the spawned star.
            Vector3 goldPo = GeneratePos.position + new Vector3(Random.Range(0.2f, 0.8f), 0, Random.Range(-0.4f, 0.4f));
            GenerateFlyStarWithPos_Challenge(goldPo, Random.Range(-5f, 5f), StarPos);
        }
    }
}
