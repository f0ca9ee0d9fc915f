/*
 * Holds scene references to effect prefabs and a shared parent transform behind a static Instance
 * set in Awake, so reading Instance before this Awake yields null. DestroyGO returns a pooled
 * effect to EasyObjectPool two seconds after the call, through a coroutine on this component.
 */
using DG.Tweening;
using MarchingBytes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PSManager : MonoBehaviour
{
    private static PSManager instance;
    public static PSManager Instance
    {
        get
        {
            return instance;
        }
    }

    public Transform parent;

    public GameObject DestroyPS;
    public GameObject LevelUp;
    public GameObject LevelPass;
    public GameObject AtkPS;
    public GameObject DestroyPS_Star;
    public GameObject AtkPS_Star;
    public GameObject PackageOpen;
    public GameObject SpeedUpAnima;
    public GameObject FiveAnima;
    public GameObject AutoAnima;
    public GameObject challengeBtn;
    public GameObject battleBtn;
    public GameObject Challengelv;

    void Awake()
    {
        instance = this;
    }

    #region 销毁生效的粒子
    public void DestroyGO(GameObject go)
    {
        StartCoroutine(DestroyGOIE(go));
    }

    IEnumerator DestroyGOIE(GameObject go)
    {
        yield return new WaitForSeconds(2);
        EasyObjectPool.instance.ReturnObjectToPool(go);
    }
    #endregion
}
