/*
 * Package object that opens itself when clicked or 8 seconds after being enabled. Opening destroys
 * the package, builds the fort of type fortIndex at slot index, saves forts via Plantform3D, and
 * plays an effect and a sound.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class FortPackage : MonoBehaviour
{
    [HideInInspector] public int fortIndex;
    [HideInInspector] public int index;

    private void OnEnable()
    {
        StartCoroutine(OnClickIE());
    }

    IEnumerator OnClickIE()
    {
        yield return new WaitForSeconds(8);
        OnClick();
    }

    public void OnClick()
    {
        Destroy(gameObject);
        // fortIndex is 1-based, since forts[fortIndex - 1] is used, so a value of 0 indexes out of
        // range.
        FortGenerate3D.Instance.GenerateFort(index, FortManager3D.Instance.forts[fortIndex - 1].gameObject);
        Plantform3D.Instance.SaveFort();
        // Destroy is deferred to the end of the frame, so transform.position is still readable
        // here.
        var vfx = Instantiate(PSManager.Instance.PackageOpen, transform.position, Quaternion.Euler(-90, 0, 0));
        Destroy(vfx, 2);
        AudioManager.Instance.PlayAudio("package");
    }

    private void OnMouseDown()
    {
        OnClick();
    }
}
