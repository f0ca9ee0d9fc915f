/*
 * Creates the Java full-screen video ad DTO, logs it, and sets its context to the current
 * activity; also exposes a default expected image size of 1080 by 1920 as constants.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class LGFullScreenVideoAdDTO : LGBaseConfigAdDTO
    {
        public const int DEFAULT_EXPECTED_IMAGE_WIDTH = 1080;
        public const int DEFAULT_EXPECTED_IMAGE_HEIGHT = 1920;

        public LGFullScreenVideoAdDTO()
        {
            this.JavaObject= new AndroidJavaObject("com.ss.union.sdk.ad.dto.LGFullScreenVideoAdDTO");
            Debug.Log("LGFullScreenVideoAdDTO"+ this.JavaObject);
            if(this.JavaObject!=null)
            {
                this.JavaObject.Set("context",LightGameSDK.GetActivity());
            }
            
        }
    }

}
