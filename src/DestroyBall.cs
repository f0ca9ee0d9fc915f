/*
 * Removes objects on layer 9 that enter this trigger moving along z faster than 10; after a random
 * delay of up to 0.2 seconds each is returned to the pool, or destroyed if there is none.
 */
using MarchingBytes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyBall : MonoBehaviour
{
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer == 9 && coll.GetComponent<Rigidbody>().velocity.z > 10)
        {
            StartCoroutine(DestroyBall3D(coll.transform));
        }
    }

    IEnumerator DestroyBall3D(Transform trans)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0, 0.2f));
        if (trans)
        {
            if (EasyObjectPool.instance)
            {
                // An object already returned is inactive and skipped; velocity is zeroed so a
                // reused object starts at rest.
                if (trans.gameObject.activeSelf)
                {
                    trans.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    EasyObjectPool.instance.ReturnObjectToPool(trans.gameObject);
                }
            }
            else
            {
                Destroy(trans.gameObject);
            }
        }
    }
}
