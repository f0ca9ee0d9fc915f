/*
 * Opens a cell's level on tap when the saved ChallengeCheat flag is non-zero. Challenge.InitCell
 * sets lv. A release counts only with no popup open, outside the 0.2 s cooldown, and within 2
 * pixels of the press. It then replaces MaskFinish with the level swap and plays the mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeCheat : MonoBehaviour
{
    public int lv;
    private Vector3 mousePos;
    private bool down;
    private void OnMouseDown()
    {
        mousePos = Input.mousePosition;
    }

    private void OnMouseUp()
    {
        if (Challenge.Instance.popCount > 0)
        {
            return;
        }
        if (down)
        {
            return;
        }

        if (PlayerPrefs.GetInt("ChallengeCheat", 0) == 0)
        {
            return;
        }

        // down is set before the distance check, so even a rejected drag starts the cooldown.
        down = true;
        StartCoroutine(MouseCd());
        if (Vector3.Distance(mousePos, Input.mousePosition) < 2)
        {
            Challenge.Instance.DoNullMask();
            Challenge.Instance.MaskFinish += () =>
            {
                Challenge.Instance.DestroyScene();
                Challenge.Instance.GenerateChallengeLv(lv);
                Challenge.Instance.curLv = lv;
                Challenge.Instance.UpdateUI();
            };
            Challenge.Instance.DoMask();
        }
    }

    IEnumerator MouseCd()
    {
        yield return new WaitForSeconds(0.2f);
        down = false;
    }

}
