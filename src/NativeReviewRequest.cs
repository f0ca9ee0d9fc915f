public class NativeReviewRequest
{
    /// <summary>
    /// Asks the store for its review prompt.
    /// </summary>
    public static void RequestReview()
    {
        UnityEngine.iOS.Device.RequestStoreReview();
    }
}
