/*
 * Each frame that BattleTargeting.Instance.targeting_self is set, turns the object to face away
 * from the floor point under the mouse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankController_Cha : MonoBehaviour
{ 
    Transform[] bricks;

    void Start()
    {
        StartCoroutine("StartRotateSlef");
    }

    IEnumerator StartRotateSlef()
    {
        while (true)
        {
            if (BattleTargeting.Instance.targeting_self)
            {
                Vector3 mousePos = GetMousPos();
                // dir points from the floor point toward the tank, so forward faces away from the
                // cursor. This matches Challenge's aim line, which fires along -forward.
                Vector3 dir = -mousePos + transform.position;
                transform.forward = dir;
            }
            yield return null;
        }
    }

    //获取鼠标点击的坐标
    private Vector3 GetMousPos()
    {
        Vector3 pos = Vector3.zero;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        foreach (var item in hits)
        {
            // The first hit tagged floor wins. Without one the origin is returned, so the tank
            // turns away from the world origin.
            if (item.transform.tag == "floor")
            {
                return item.point + new Vector3(0, 0, 0);
            }
        }
        return Vector3.zero;
    }
}
