/*
 * Handles taps on the battle touch area. Every tap makes each ShootBall3D found on BattleFort's
 * platforms fire. While the bow gauge (PKSlider.downBowFloat) is not locked, each tap also charges
 * the gauge and spawns a pooled "circle" marker at the pointer. Filling the gauge to 1 locks it.
 * The lock clears only after PKSlider has drained the gauge below 0.05.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleTargetingSelf : MonoBehaviour,IPointerDownHandler
{
    private GameObject aimTemp;
    public GameObject aim;
    public Transform down;
    public Transform up;
    private List<ShootBall3D> shootBall3d;
    [HideInInspector]
    public bool bowing;
    public Transform circleParent;

    private static BattleTargetingSelf instance;
    public static BattleTargetingSelf Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }
    private void OnEnable()
    {
        GetShootBall3D();
        bowing = false;
    }
    private void GetShootBall3D()
    {
        // The shooter list is rebuilt on every enable, so platform contents that changed between
        // battles are picked up. Children without a ShootBall3D are skipped.
        shootBall3d = new List<ShootBall3D>();
        foreach (Transform item in BattleFort.Instance.plantform)
        {
            ShootBall3D sb = item.GetComponentInChildren<ShootBall3D>();
            if (sb)
            {
                shootBall3d.Add(sb);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Firing happens on every tap, whatever the gauge state.
        foreach (ShootBall3D sb in shootBall3d)
        {
            sb.BattleShoot();
        }

        // A near-empty gauge ends the lock and restores the charging colour.
        if (PKSlider.Instance.downBowFloat < 0.05f)
        {
            bowing = false;
            PKSlider.Instance.BowGettingColor();
        }

        if (PKSlider.Instance.downBowFloat < 0.95f)
        {
            if (bowing)
            {
                return;
            }
            // Each tap adds 0.065, and only while the gauge is below 0.95. For example, 0.94 +
            // 0.065 = 1.005 reaches 1, which sets bowing and shows the locked colour.
            PKSlider.Instance.downBowFloat += 0.065f;
            GameObject go = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("circle",
                                                                 GetMousPos(),
                                                                 Quaternion.identity, circleParent);
            // The marker's local position and rotation are set explicitly relative to
            // circleParent.
            go.transform.localPosition = GetMousPos();
            go.transform.localRotation = Quaternion.Euler(0, 0, 0);
            if (PKSlider.Instance.downBowFloat >= 1)
            {
                bowing = true;
                PKSlider.Instance.BowLosingColor();
            }
        }
    }
    /// <summary>
    /// Converts the mouse screen position into a local point of the object named "Canvas", using
    /// that canvas's world camera. The Vector2 result becomes a Vector3 with z set to 0.
    /// </summary>
    private Vector3 GetMousPos()
    {
        Vector2 temp = Vector2.one;
        Canvas gameCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(gameCanvas.transform as RectTransform,
        Input.mousePosition, gameCanvas.worldCamera, out temp);
        return temp;
    }
}
