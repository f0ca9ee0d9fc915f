/*
 * A pooled 3D ball projectile. On enable it waits 0.02 s and then, in Init, shows its speed effect
 * (only during speed-up outside a battle), schedules a return after 7 s and starts turning its
 * forward axis along its velocity. DestroyGO returns it to EasyObjectPool, or destroys it if there
 * is no pool. Either the 7 s timer or a hit on a "Down"-tagged collider can trigger DestroyGO.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Ball3D : MonoBehaviour
{
    private Rigidbody rig;
    public GameObject speed;
    private Color speedColor;
    private Color powerColor;
    private void OnEnable()
    {
        speedColor = new Color(174 / 255f, 210 / 255f, 224 / 255f, 255 / 255f);
        powerColor = new Color(174 / 255f, 210 / 255f, 224 / 255f, 255 / 255f);
        // Init runs slightly after enable rather than inside OnEnable. The ball's activeSelf state
        // is checked again at that point.
        Invoke("Init", 0.02f);
    }

    /// <summary>
    /// Recolours the speed particles with powerColor for battle shots. DestroyGO sets speedColor
    /// back, so a reused ball does not keep this colour.
    /// </summary>
    public void BattlePower()
    {
        speed.SetActive(true);
        var temp = speed.GetComponent<ParticleSystem>().main;
        temp.startColor = powerColor;
    }
    private void Start()
    {
        rig = GetComponent<Rigidbody>();
    }

    
    private void Init()
    {
        if (gameObject.activeSelf)
        {
            if (ShootShop3D.Instance&&ShootShop3D.Instance.speedUp&&speed&&!Battle.Instance.battling)
            {
                speed.SetActive(true);
            }
            Invoke("DestroyGO", 7);
            StartCoroutine(ChangeForward());
        }
    }

    private void DestroyGO()
    {
        if (MarchingBytes.EasyObjectPool.instance)
        {
            if (gameObject.activeSelf)//防止Missle碰撞后 正常重复一次timer
            {
                CancelInvoke("DestroyGO");
                rig.velocity = Vector3.zero;
                MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(gameObject);
                speed.SetActive(false);
                var temp = speed.GetComponent<ParticleSystem>().main;
                // Restores the default particle colour after a possible BattlePower recolour,
                // before the next reuse from the pool.
                temp.startColor = speedColor;


            }
        }
        else//防止延迟调用销毁ball3d对象不存在
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Rechecks every 0.1 s and stops when the object is deactivated. A zero velocity is skipped
    /// because a zero vector gives no facing direction.
    /// </summary>
    private IEnumerator ChangeForward()
    {
        while (true)
        {
            Vector3 curVel = rig.velocity;
            if (curVel != Vector3.zero)
            {
                transform.forward = curVel;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.transform.tag == "Down")
        {
            DestroyGO();
        }
    }
    private void ClearTrail()
    {
        TrailRenderer[] trails = GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer trail in trails)
        {
            trail.Clear();
        }
    }
}
