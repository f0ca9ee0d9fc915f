/*
 * Creates the Java native banner ad DTO and sets its context to the current activity; all options
 * come from the base setters.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class LGNativeBannerAdDTO : LGBaseConfigAdDTO
    {
        public LGNativeBannerAdDTO()
        {
            this.JavaObject = new AndroidJavaObject("com.ss.union.sdk.ad.dto.LGNativeBannerAdDTO");
            
            if(this.JavaObject!=null)
            {
                this.JavaObject.Set("context",LightGameSDK.GetActivity());
            }
        }
    }

}
