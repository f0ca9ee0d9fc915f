/*
 * Static wrapper that asks the native review prompt to appear.
 */
using UnityEngine;
public class GameReview
{
    public static void GoodGameGuide()
    {
        NativeReviewRequest.RequestReview();
    }

}
