/*
 * Drives the battle HUD. Every 0.1 s, two bars fill from the distance along z between the nearest
 * "Brick" object and the topPos and downPos markers. Two bow gauges are copied from topBowFloat
 * and downBowFloat every 0.05 s and drain over time. Other code charges the gauges, for example
 * BattleTargetingSelf on downBowFloat. StopUpdate halts only the distance bars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PKSlider : MonoBehaviour
{
    public Image top;
    public Image down;
    public Transform topPos;
    public Transform downPos;
    public Image topBowImage;
    public Image downBowImage;
    [HideInInspector]
    public float topBowFloat;
    [HideInInspector]
    public float downBowFloat;

    private static PKSlider instance;
    public static PKSlider Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
    }
    private void OnEnable()
    {
        // Both gauges start empty on every enable.
        topBowFloat = 0;
        downBowFloat = 0;
        // Started by name so that StopCoroutine("UpdateSliderIE") in StopUpdate can stop it.
        StartCoroutine("UpdateSliderIE");
        StartCoroutine("UpdateSliderBow");
    }
    public void StopUpdate()
    {
        StopCoroutine("UpdateSliderIE");
    }
    private IEnumerator UpdateSliderIE()
    {
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            UpdateSlider();
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void UpdateSlider()
    {
        float top1 = GetEndDistance()[0];
        float down1 = GetEndDistance()[1];
        // The fill is the distance divided by 40.5. For example, 20.25 gives 0.5, and no bricks
        // gives 40.5, which is a full bar. Negative distances are clamped to 0 by Image.
        top.fillAmount = top1 / 40.5f;
        down.fillAmount = down1 / 40.5f;
    }
    /// <summary>
    /// Returns the smallest top distance (brick z minus topPos z) and the smallest bottom distance
    /// (downPos z minus brick z). For example, with topPos at z 10 and bricks at z 30 and 25, the
    /// top distance is 15.
    /// </summary>
    private float[] GetEndDistance()
    {
        float[] distance = new float[2];
        GameObject[] bricksOb = GameObject.FindGameObjectsWithTag("Brick");
        if (bricksOb.Length == 0)
        {
            return new float[] { 40.5f, 40.5f };
        }
        Transform[] bricks = new Transform[bricksOb.Length];
        for (int i = 0; i < bricksOb.Length; i++)
        {
            bricks[i] = bricksOb[i].transform;
        }
        float temp = 0;
        float temp2 = 0;
        for (int i = 0; i < bricks.Length; i++)
        {
            temp = bricks[i].position.z - topPos.position.z;
            // The first brick seeds the minimum, so the starting value 0 cannot win the
            // comparison.
            if (i == 0)
            {
                temp2 = temp;
            }
            if (temp < temp2)
            {
                temp2 = temp;
            }
        }
        distance[0] = temp2;
        temp = 0;
        temp2 = 0;
        for (int i = 0; i < bricks.Length; i++)
        {
             temp = -bricks[i].position.z + downPos.position.z;
            if (i == 0)
            {
                temp2 = temp;
            }
            if (temp < temp2)
            {
                temp2 = temp;
            }
        }
        distance[1] = temp2;
        return distance;
    }

    /// <summary>
    /// Each 0.05 s step drains about 1/60, so a full gauge empties in about 3 s. The images are set
    /// before the drain, so the display trails the values by one step.
    /// </summary>
    private IEnumerator UpdateSliderBow()
    {
        while (true)
        {
            topBowImage.fillAmount = topBowFloat;
            downBowImage.fillAmount = downBowFloat;
            // A value at or below one step is left as it is. This keeps the gauge from going
            // negative, and the remainder is still under the 0.05 reset threshold.
            if (topBowFloat > 0.0166666668f)
            {
                topBowFloat-= 0.0166666668f;
            }
            if (downBowFloat > 0.0166666668f)
            {
                downBowFloat-= 0.0166666668f;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Only the bottom gauge changes colour. This one marks the charging state, and BowLosingColor
    /// marks the locked state.
    /// </summary>
    public void BowGettingColor()
    {
        downBowImage.color = new Color(255 / 255f, 137 / 255f, 50 / 255f, 255 / 255f);
    }
    public void BowLosingColor()
    {
        downBowImage.color = new Color(255 / 255f, 56 / 255f, 50 / 255f, 255 / 255f);

    }
}
