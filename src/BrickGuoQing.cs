/*
 * Runs one brick's health: it starts at 1, shows the amount on a child TextMesh, and subtracts the
 * colliding ball's atk on each hit. A hit that leaves health above zero plays a shadow pulse and
 * pooled hit particles. A killing hit plays the destroy effects, asks the forts on higher
 * platforms to re-aim, may award a star, and removes the brick. Effects go through PSManager's
 * parent and DestroyGO, so Start must have run before the first collision.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BrickGuoQing : MonoBehaviour
{
    public TextMesh healthText;
    /// <summary>
    /// Current health; a hit that takes it to zero or below destroys the brick.
    /// </summary>
    private float healthInt;
    /// <summary>
    /// Health as it stood when Init ran.
    /// </summary>
    private float totalHealth;
    private PSManager psManager;
    public GameObject brickShadow;
    private void OnEnable()
    {
        // Runs on every enable, so a brick that is disabled and enabled again starts over at 1
        // health with a fresh label.
        healthText = GetComponentInChildren<TextMesh>();
        healthInt = 1;
        StartCoroutine(Init());
    }

    private void Start()
    {
        psManager = PSManager.Instance;
    }

    IEnumerator Init()
    {
        // The 0.02-second wait means the label and totalHealth take whatever healthInt holds at
        // that moment, not necessarily the 1 set in OnEnable.
        yield return new WaitForSeconds(0.02f);
        string a = Conversion.StringUnitBrick(healthInt);

        healthText.text = a;
        totalHealth = healthInt;
        
    }

    private void OnCollisionEnter(Collision coll)
    {
        // Every colliding object must carry a BallAtk component, whose atk is the damage; for
        // example, health 1 hit by atk 2.4 leaves -1.4, which is a kill.
        float balltk = coll.gameObject.GetComponent<BallAtk>().atk;

        healthInt -= balltk;
        if (healthInt > 0)
        {
            BrickAttacked(coll.transform);
        }
        else
        {
            BrickDestroied();
        }
        // Rewritten after either branch, including on the killing hit.
        healthText.text = Conversion.StringUnitBrick(healthInt);
        if (healthInt <= 0)
        {
            // RotateFort runs before Destroy, and Destroy takes effect only at the end of the
            // frame, so the forts' tag search can still see this brick. Random.Range(1, 101)
            // yields 1 to 100, so 55 of those values trigger the diamond flight and star update.
            RotateFort();
            //55%几率触发更改数星星
            if (Random.Range(1, 101) <= 55)
            {
                FlyDiamond.Instance.DestroyBoss(transform,1);
                GuoQing.Instance.UpdateStarNumber();
            }
            
            Destroy(gameObject);
        }

     
    }

    //所有都摧毁
    public void AllDestroied()
    {
        // Like BattleDestroied, a plain removal with none of the kill effects, star chance or fort
        // re-aim.
        Destroy(gameObject);
    }
    
    //战斗模式摧毁
    public void BattleDestroied()
    {
        Destroy(gameObject);
    }
    
    private void BrickAttacked(Transform trans)
    {
        // The shadow copy is parented to the brick at local origin. It grows to 1.45 scale while
        // its material fades to 0.25 alpha over 0.2 seconds, and it is destroyed when the scale
        // tween completes.
        GameObject brick = Instantiate(brickShadow, transform);
        Transform tran=brick.transform;
        tran.localPosition = Vector3.zero;
        tran.DOScale(1.45f, 0.2f).OnComplete(() =>
        {
            Destroy(brick);
            ;
        });
        tran.GetComponent<MeshRenderer>().material.DOFade(0.25f, 0.2f);
     
        // Hit particles come from the "AtkPS" pool at the ball's position under psManager.parent,
        // and DestroyGO takes over their cleanup.
        GameObject ps = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool ("AtkPS", trans.position, Quaternion.identity, psManager.parent);
        psManager.DestroyGO(ps);
        
        // Two independent rolls: "atk" plays when the first draw from 0 to 49 is 0 (1 in 50);
        // otherwise a second draw plays "atk2" when it is 1, about 49 in 2500 overall.
        if (Random.Range(0, 50) == 0)
        {
            AudioManager.Instance.PlayAudio("atk");
        }else if (Random.Range(0, 50) == 1)
        {
            AudioManager.Instance.PlayAudio("atk2");
        }
    }
    
    private void BrickDestroied()
    {

       
        
        //生成爆炸效果
        GameObject ps = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool ("DestroyPS", transform.position+Vector3.up*0.5f, Quaternion.identity, psManager.parent);
        // The "DestroyPS" burst sits half a unit above the brick, with its scale forced back to
        // one.
        ps.transform.localScale = Vector3.one * 1f;
        psManager.DestroyGO(ps);
        MultiHaptic.HapticLight ();
        //停止报警
        if (BrickMesh.Instance.GetNearestDistance() > 0)
        {
            // The alarm stops only when the smallest z offset from BrickMesh is positive, and this
            // brick still counts because it is not destroyed yet. With no bricks the result is 0
            // and the alarm keeps running.
            Alarm.Instance.StopAlarm();
        }

        AudioManager.Instance.PlayAudio("brick");
        if (Random.Range(0, 50) == 0)
        {
            AudioManager.Instance.PlayAudio("atk");
        }else if (Random.Range(0, 50) == 1)
        {
            AudioManager.Instance.PlayAudio("atk2");
        }
        //金砖线 
        if (LineGold.Instance)
        {
            // GenerateLine is called only when a LineGold instance exists.
            LineGold.Instance.GenerateLine(transform);
        }
    }
    //旋转炮台
    private void RotateFort()
    {
        // The loop starts at index 10, so only forts on platforms 10 and up re-aim, matching the
        // index > 9 test in AimNearestBrick. Empty slots are skipped, and stopping first cancels
        // any turn still heading for the old target.
        Transform[] forts = Plantform3D.Instance.plantforms_go;
        for (int i = 10; i < forts.Length; i++)
        {
            if(forts[i] != null)
            {
                forts[i].GetComponent<TankController>().StopAimNearestBrick();
                forts[i].GetComponent<TankController>().AimNearestBrick();
            }
        }   
    }
}
