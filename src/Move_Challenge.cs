/*
 * Moves a brick forward along z in steps for as long as the object stays enabled.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Move_Challenge : MonoBehaviour
{
    public float speed = 1f;
    public Transform brick;
    private void OnEnable()
    {
        // Each enable starts a new loop; Unity stops the coroutine when the object is deactivated.
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        float time = 0.5f;
        while (true)
        {
           // Each 0.5 s linear tween covers speed units, so the brick travels 2 × speed units per
           // second.
           brick.DOMove(brick.position+new Vector3(0,0,speed),time).SetEase(Ease.Linear);
            yield return new WaitForSeconds(time);
        }
        
    }


}
