/*
 * Tracks a brick's hit points as balls strike it, plays hit or break effects, pays rewards, and
 * removes or recycles the brick. OnEnable starts Init, which shows the health and records it as
 * totalHealth. Each collision subtracts the ball's BallAtk.atk and calls BrickAttacked or
 * BrickDestroied. At zero health it branches on the name prefix to re-aim turrets through
 * RotateFort, reward through FlyDiamond, and pool or destroy the object, while "Brick_high" bricks
 * lose one stacked cell and refill. AllDestroied and BattleDestroied remove bricks without
 * collision damage.
 */
using DG.Tweening;
using MarchingBytes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Brick : MonoBehaviour
{
    public TextMesh healthText;
    [HideInInspector]
    public float healthInt;
    float totalHealth;

    PSManager psManager;

    public GameObject brickShadow;

    void OnEnable()
    {
        StartCoroutine(Init());
    }

    void Start()
    {
        psManager = PSManager.Instance;
    }

    IEnumerator Init()
    {
        // The 0.02 s wait means a healthInt written just after the brick is enabled is the value
        // shown and stored as totalHealth.
        yield return new WaitForSeconds(0.02f);
        var s = Conversion.StringUnitBrick(healthInt);
        healthText.text = s;
        totalHealth = healthInt;
    }

    private void OnCollisionEnter(Collision coll)
    {
        #region 小方块血量
        float harm = coll.gameObject.GetComponent<BallAtk>().atk;
        healthInt -= harm;

        if (healthInt > 0)
        {
            BrickAttacked(coll.transform);
        }
        else
        {
            BrickDestroied();
        }
        healthText.text = Conversion.StringUnitBrick(healthInt);
        #endregion

        if (healthInt <= 0)
        {
            if (name.StartsWith("Brick_normal"))
            {
                RotateFort();
                // The reward is totalHealth times the per-health rate for the saved maxFortLv,
                // which defaults to 1 and so to index 0. If a quarter of it is below 1, the whole
                // amount is sent with the last flag false; otherwise a quarter is sent with the
                // flag true. For example, 10 health at rate 0.2 gives 2, and 0.5 < 1, so 2 is
                // sent; 100 health gives 20, so 5 is sent.
                var upGrade = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
                if (upGrade / 4 < 1)
                {
                    FlyDiamond.Instance.DestroyBrick(totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1], true, false);
                }
                else
                {
                    FlyDiamond.Instance.DestroyBrick(upGrade / 4, true, true);
                }
                if (gameObject.activeSelf)
                {
                    EasyObjectPool.instance.ReturnObjectToPool(gameObject);
                }
            }
            else if (name.StartsWith("Brick_star"))
            {
                RotateFort();
                FlyDiamond.Instance.DestroyBoss(transform, 1);
                Destroy(gameObject);
            }
            else if (name.StartsWith("Brick_big"))
            {
                RotateFort();
                // Big bricks use the same reward split but are destroyed rather than pooled, and
                // BrickDestroied has already called GenerateDiffuseBrick at this position.
                var upGrade = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
                if (upGrade / 4 < 1)
                {
                    FlyDiamond.Instance.DestroyBrick(totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1], true, false);
                }
                else
                {
                    FlyDiamond.Instance.DestroyBrick(upGrade / 4, true, true);
                }
                Destroy(gameObject);
            }
            else if (name.StartsWith("Brick_high"))
            {
                RotateFort();
                var upGrade = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
                if (upGrade / 4 < 1)
                {
                    FlyDiamond.Instance.DestroyBrick(totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1], true, false);
                }
                else
                {
                    FlyDiamond.Instance.DestroyBrick(upGrade / 4, true, true);
                }
                // Each 3.2 of y scale is one stacked cell. A scale of 3.2 gives 1.0, which is at
                // most 1.2, so the last cell is destroyed. A scale of 6.4 gives 2.0, so the stack
                // shrinks to 3.2 and moves down 1.6, half the removed height, over 0.3 s.
                if (transform.localScale.y / 3.2f <= 1.2f)
                {
                    Destroy(gameObject);
                    return;
                }
                // The collider is a trigger during the shrink, so balls do not collide with it
                // mid-tween; it becomes solid again when the move completes.
                GetComponent<Collider>().isTrigger = true;
                transform.DOScaleY(transform.localScale.y - 3.2f, 0.3f);
                transform.DOMoveY(transform.position.y - 1.6f, 0.3f).OnComplete(delegate ()
                {
                    GetComponent<Collider>().isTrigger = false;
                });
                // The next cell gets fresh health, and Init is rerun so totalHealth and the text
                // match it; the reward above used the old totalHealth.
                healthInt = BrickGenerate.Instance.GetCellHealth();
                StartCoroutine(Init());
            }
        }
    }

    /// <summary>
    /// Removal for a clear-all event: this spawns the break effect and credits PiggyGold with the
    /// full health-based reward, with no quarter split. Star bricks and other kinds are destroyed
    /// and pay nothing.
    /// </summary>
    public void AllDestroied()
    {
        if (name.StartsWith("Brick_normal"))
        {
            var ps = EasyObjectPool.instance.GetObjectFromPool("DestroyPS", transform.position + Vector3.up * 0.5f, Quaternion.identity, psManager.parent);
            ps.transform.localScale = Vector3.one * 1;
            psManager.DestroyGO(ps);

            var get = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
            PiggyGold.Instance.GetGold(get);

            EasyObjectPool.instance.ReturnObjectToPool(gameObject);
        }
        else if (name.StartsWith("Brick_big"))
        {
            var ps = EasyObjectPool.instance.GetObjectFromPool("DestroyPS", transform.position + Vector3.up * 0.5f, Quaternion.identity, psManager.parent);
            ps.transform.localScale = Vector3.one * 2;
            psManager.DestroyGO(ps);

            var get = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
            PiggyGold.Instance.GetGold(get);

            Destroy(gameObject);
        }
        else if (name.StartsWith("Brick_high"))
        {
            var ps = EasyObjectPool.instance.GetObjectFromPool("DestroyPS", transform.position + Vector3.up * 0.5f, Quaternion.identity, psManager.parent);
            ps.transform.localScale = Vector3.one * 1f;
            psManager.DestroyGO(ps);

            var get = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
            PiggyGold.Instance.GetGold(get);

            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void BattleDestroied()
    {
        if (name.StartsWith("Brick_normal"))
        {
            EasyObjectPool.instance.ReturnObjectToPool(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void BrickAttacked(Transform trans)
    {
        var go = Instantiate(brickShadow, transform);
        var shadow = go.transform;
        shadow.localPosition = Vector3.zero;
        shadow.DOScale(1.45f, 0.2f).OnComplete(delegate ()
        {
            Destroy(go);
        });
        shadow.GetComponent<MeshRenderer>().material.DOFade(0.25f, 0.2f);


        if (name.StartsWith("Brick_normal") || name.StartsWith("Brick_big") || name.StartsWith("Brick_high"))
        {
            var ps = EasyObjectPool.instance.GetObjectFromPool("AtkPS", trans.position, Quaternion.identity, psManager.parent);
            psManager.DestroyGO(ps);
        }
        else if (name.StartsWith("Brick_star"))
        {
            Destroy(Instantiate(psManager.AtkPS_Star, trans.position, Quaternion.identity, transform), 2);
        }

        // Integer Random.Range excludes 50, so the first draw plays "atk" 1 time in 50. The
        // second, independent draw plays "atk2" about 49/2500 of the time, near 2%, so most hits
        // make no sound.
        if (Random.Range(0, 50) == 0)
        {
            AudioManager.Instance.PlayAudio("atk");
        }
        else if (Random.Range(0, 50) == 1)
        {
            AudioManager.Instance.PlayAudio("atk2");
        }
    }

    void BrickDestroied()
    {
        if (name.StartsWith("Brick_normal"))
        {
            var ps = EasyObjectPool.instance.GetObjectFromPool("DestroyPS", transform.position + Vector3.up * 0.5f, Quaternion.identity, psManager.parent);
            ps.transform.localScale = Vector3.one * 1;
            psManager.DestroyGO(ps);
        }
        else if (name.StartsWith("Brick_star"))
        {
            Destroy(Instantiate(psManager.DestroyPS_Star, transform.position, Quaternion.identity), 2);
        }
        else if (name.StartsWith("Brick_big"))
        {
            var ps = EasyObjectPool.instance.GetObjectFromPool("DestroyPS", transform.position + Vector3.up * 0.5f, Quaternion.identity, psManager.parent);
            ps.transform.localScale = Vector3.one * 2;
            psManager.DestroyGO(ps);

            BrickGenerate.Instance.GenerateDiffuseBrick(transform.position);
        }
        else if (name.StartsWith("Brick_high"))
        {
            // The effect drops 1.6 for each cell above the first. A scale of 6.4 gives 6.4/3.2 - 1
            // = 1, an offset of 1.6; a single 3.2 cell gets no offset.
            var ps = EasyObjectPool.instance.GetObjectFromPool("DestroyPS", transform.position + Vector3.up * 0.5f - Vector3.up * 1.6f * (transform.localScale.y / 3.2f - 1), Quaternion.identity, psManager.parent);
            ps.transform.localScale = Vector3.one;
            psManager.DestroyGO(ps);
        }

        #region 震动
        MultiHaptic.HapticLight();
        #endregion

        #region 闹钟
        if (BrickMesh.Instance.GetNearestDistance() > 0)
        {
            Alarm.Instance.StopAlarm();
        }
        #endregion

        #region 砖块音效
        AudioManager.Instance.PlayAudio("brick");

        if (Random.Range(0, 50) == 0)
        {
            AudioManager.Instance.PlayAudio("atk");
        }
        else if (Random.Range(0, 50) == 1)
        {
            AudioManager.Instance.PlayAudio("atk2");
        }
        #endregion

        if (LineGold.Instance)
        {
            LineGold.Instance.GenerateLine(transform);
        }
    }

    /// <summary>
    /// Every turret from index 10 onward retargets: stopping and then restarting AimNearestBrick
    /// lets each one pick a new nearest brick. Empty slots are skipped.
    /// </summary>
    void RotateFort()
    {
        var go = Plantform3D.Instance.plantforms_go;
        for (int i = 10; i < go.Length; i++)
        {
            if (go[i] != null)
            {
                go[i].GetComponent<TankController>().StopAimNearestBrick();
                go[i].GetComponent<TankController>().AimNearestBrick();
            }
        }
    }
}
