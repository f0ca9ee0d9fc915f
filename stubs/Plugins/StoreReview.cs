// Stand-in for the engine's iOS store-review request (UnityEngine.iOS.Device.RequestStoreReview; a device that only logs).
namespace UnityEngine.iOS
{
    public static class Device
    {
        public static bool RequestStoreReview()
        {
            Debug.Log("Store review requested");
            return true;
        }
    }
}
