/*
 * Base for ad request settings: a subclass constructor creates the Java ad DTO and stores it in
 * JavaObject, and the setters here copy values onto its named fields. Until a subclass assigns
 * JavaObject it stays null, and every setter then returns without doing anything.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public class LGBaseConfigAdDTO
    {
        public const int ORIENTATION_VERTICAL = 1;
        public const int ORIENTATION_HORIZONTAL = 2;

        /// <summary>
        /// Assigned by each subclass constructor.
        /// </summary>
        internal AndroidJavaObject JavaObject { get; set; }

        public LGBaseConfigAdDTO()
        {
            return;
        }
    
        public void SetCodeID(string codeID)
        {
            if (JavaObject != null)
            {
                JavaObject.Set("codeID", codeID);
            }
        }

        public void SetExpectedImageSize(ExpectedImageSize ImageSize)
        {
            if (JavaObject == null || ImageSize == null)
            {
                return;
            }

            // A null size was already ignored above; here Width and Height go in that order to the
            // nested Java ExpectedImageSize constructor, for example 1080 and 1920.
            AndroidJavaObject expectedImageSize = new AndroidJavaObject(
                "com.ss.union.sdk.ad.dto.LGBaseConfigAdDTO$ExpectedImageSize",
                ImageSize.Width,
                ImageSize.Height
            );

            JavaObject.Set("expectedImageSize", expectedImageSize);
        }

        public void SetSupDeepLink(bool supDeepLink)
        {
            if (JavaObject == null)
            {
                return;
            }

            JavaObject.Set("supDeekLink", supDeepLink);
        }

        public void SetRequestAdCount(int count)
        {
            if (JavaObject == null)
            {
                return;
            }

            JavaObject.Set("requestAdCount", count);
        }

        /// <summary>
        /// Expected values are ORIENTATION_VERTICAL (1) or ORIENTATION_HORIZONTAL (2), but any int
        /// is passed through unchecked.
        /// </summary>
        public void SetVideoPlayOrientation(int orientation)
        {
            if (JavaObject != null)
            {
                JavaObject.Set("videoPlayOrientation", orientation);
            }
        }

        public enum AdType
        {
            TYPE_NATIVE_BANNER = 1,
            TYPE_FULL_SCREEN_VIDEO = 8,
            TYPE_REWARD_VIDEO = 7,
        }
        public class ExpectedImageSize
        {
            public int Width { get; set; }
            public int Height { get; set;}

            public ExpectedImageSize(int width, int height)
            {
                Width = width;
                Height = height;
            }
        }
    }
}
