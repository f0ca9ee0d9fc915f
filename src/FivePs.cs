/*
 * Repeatedly shrinks the sprite's drawn size toward zero while fading its alpha, then snaps back
 * to a size of 1.1 and its starting colour, looping for as long as the object stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FivePs : MonoBehaviour
{
    private SpriteRenderer sprite;
    private void OnEnable()
    {
        StartCoroutine(ChangeSize());
    }

    IEnumerator ChangeSize()
    {
        sprite = GetComponent<SpriteRenderer>();

        // The colour is captured once, so each reset restores the original colour rather than a
        // partly faded one.
        var tmpColor = sprite.color;
        for (; ; )
        {
            sprite.size = Vector2.Lerp(sprite.size, Vector2.zero, Time.deltaTime * 1);
            sprite.color = Color.Lerp(sprite.color, new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0), Time.deltaTime * 1);

            // Lerp only nears zero and never reaches it, so a 0.2 threshold triggers the reset.
            if (Vector2.Distance(sprite.size, Vector2.zero) < 0.2f)
            {
                sprite.size = Vector2.one * 1.1f;
                sprite.color = tmpColor;
            }

            yield return null;
        }
    }
}
