/*
 * Creates the Java reward video ad DTO with the current activity as context and adds setters for
 * the reward fields: user ID, reward name, amount and extra data. Like the base setters, each does
 * nothing while JavaObject is null.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class LGRewardVideoAdDTO : LGBaseConfigAdDTO
    {
        public LGRewardVideoAdDTO()
        {
            this.JavaObject = new AndroidJavaObject("com.ss.union.sdk.ad.dto.LGRewardVideoAdDTO");
            
            if(this.JavaObject!=null)
            {
                this.JavaObject.Set("context",LightGameSDK.GetActivity());
            }
        }

        public void SetUserID(string userID)
        {
            if (this.JavaObject == null)
            {
                return;
            }

            this.JavaObject.Set("userID", userID);
        }

        public void SetRewardName(string rewardName)
        {
            if (this.JavaObject == null)
            {
                return;
            }

            this.JavaObject.Set("rewardName", rewardName);
        }

        public void SetRewardAmount(int rewardAmount)
        {
            if (this.JavaObject == null)
            {
                return;
            }

            // The amount passes through unchecked, so zero or negative values reach the Java field
            // unchanged.
            this.JavaObject.Set("rewardAmount", rewardAmount);
        }

        public void SetExtra(string extra)
        {
            if (this.JavaObject == null)
            {
                return;
            }

            this.JavaObject.Set("extra", extra);
        }


        
    }

}
