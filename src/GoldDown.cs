/*
 * Spawns falling, spinning gold copies in short bursts while enabled. CloseGoldDown stops spawning
 * and hides the object 3 seconds later, by which time every coin, each destroyed after 3 s, is
 * gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GoldDown : MonoBehaviour
{
    public GameObject gold;

    private void OnEnable()
    {
        // The coroutine is started by its string name so that StopCoroutine with the same string
        // can stop it.
        StartCoroutine("GenerateGoldDown");
    }

    public void CloseGoldDown()
    {
        StopCoroutine("GenerateGoldDown");
        Invoke("Close", 3);
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }

    IEnumerator GenerateGoldDown()
    {
        while (true)
        {
            // Random.Range(1, 4) is redrawn on every loop check and excludes 4, so each burst
            // spawns one to three coins.
            for (int i = 0; i < Random.Range(1, 4); i++)
            {
                GenerateGold();
                yield return new WaitForSeconds(0.04f);
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    void GenerateGold()
    {
        var gold = Instantiate(this.gold, transform);
        gold.transform.localPosition += new Vector3(Random.Range(-400f, 400), 0, 0);
        // Each coin falls 1.3 screen heights over 2.5 s with an InBack ease, which dips slightly
        // upward first.
        gold.transform.DOLocalMove(gold.transform.localPosition + new Vector3(0, -Screen.height * 1.3f, 0), 2.5f).SetEase(Ease.InBack);
        gold.transform.DORotate(new Vector3(Random.Range(0, 30), Random.Range(0, 30), Random.Range(0, 360)), 2f, RotateMode.Fast);
        Destroy(gold, 3);
    }
}
