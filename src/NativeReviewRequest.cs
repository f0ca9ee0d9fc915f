public class NativeReviewRequest
{
    /// <summary>
    /// Has no body, so calling it never shows a review prompt.
    /// </summary>
    public static void RequestReview()
    {
    }
}
