/*
 * Builds a Java Douyin share request: the constructor creates the Java DTO and sets its activity,
 * then callers add file paths, choose picture or video, and may attach a micro-app description
 * through the nested DyMicroAPPInfo wrapper. GetDouyinDTO exposes the finished Java object to
 * other code in the assembly. GetBaseDir asks the Java class for the share file directory without
 * using any instance of this class.
 */
using System;
using UnityEngine;



namespace ByteDance.Union
{
    public sealed class LGDouyinShareDTO
    {
        public enum Type
        {
            PICTURE = 0,
            VIDEO = 1,
        }
        private AndroidJavaObject shareDTO;

        public LGDouyinShareDTO()
        {
            
            shareDTO = new AndroidJavaObject("com.ss.union.sdk.videoshare.dto.LGDouYinShareDTO");

            if (shareDTO != null)
            {
                shareDTO.Set("activity", LightGameSDK.GetActivity());
            }
        }

        public static string GetBaseDir()
        {
            // A separate Java instance is created here only to reach the static getShareFilePath
            // method; its string is returned as-is.
            AndroidJavaObject shareDTO = new AndroidJavaObject("com.ss.union.sdk.videoshare.dto.LGDouYinShareDTO");
            return shareDTO.CallStatic<string>("getShareFilePath");;
        }



        public void AddFilePath(string filePath)
        {
            if (shareDTO == null)
            {
                return;
            }
            // The Java list is fetched, appended to and written back; calling this twice with the
            // same path adds two entries, since nothing filters duplicates.
            AndroidJavaObject filePathList = shareDTO.Get<AndroidJavaObject>("pathList");
            filePathList.Call<Boolean>("add", filePath);
            shareDTO.Set("pathList", filePathList);
        }

        public void SetShareType(Type type)
        {
            if (shareDTO == null)
            {
                return;
            }

            // Maps the C# enum onto the Java enum constants by name: PICTURE selects PICTURE, and
            // every other value, including an out-of-range cast, falls back to VIDEO.
            AndroidJavaClass classType = new AndroidJavaClass("com.ss.union.sdk.videoshare.dto.LGDouYinShareDTO$Type");
            AndroidJavaObject jType = classType.GetStatic<AndroidJavaObject>("VIDEO");

            if (type == Type.PICTURE)
            {
                jType = classType.GetStatic<AndroidJavaObject>("PICTURE");
            }

            shareDTO.Set("type", jType);
        }

        public void SetBackClass(string backClassPath)
        {
            shareDTO.Set("backClassName", backClassPath);
        }

        public void SetDyMicroAPPInfo(DyMicroAPPInfo dyMicroAPPInfo)
        {
            shareDTO.Set("dyMicroAppInfo", dyMicroAPPInfo.GetAndroidJavaObject());
        }

         internal AndroidJavaObject GetDouyinDTO()
         {
             return shareDTO;
         }

        /// <summary>
        /// Wraps a Java micro-app info object; each setter calls the matching Java setter method
        /// and returns silently if the object is null.
        /// </summary>
        public class DyMicroAPPInfo
        {
            private AndroidJavaObject dyMicroAPPInfo;

            public DyMicroAPPInfo()
            {
                dyMicroAPPInfo= new AndroidJavaObject("com.bytedance.sdk.open.aweme.base.TikTokMicroAppInfo");
            }

            public void SetAppTitle(string title)
            {
                if (dyMicroAPPInfo == null)
                {
                    return;
                }
                dyMicroAPPInfo.Call("setAppTitle", title);
            }

            public void SetDescription(string description)
            {
                if (dyMicroAPPInfo == null)
                {
                    return;
                }
                dyMicroAPPInfo.Call("setDescription", description);
            }

            public void SetAppId(string appId)
            {
                if (dyMicroAPPInfo == null)
                {
                    return;
                }
                dyMicroAPPInfo.Call("setAppId", appId);
            }

            public void SetAppUrl(string appUrl)
            {
                if (dyMicroAPPInfo == null)
                {
                    return;
                }
                dyMicroAPPInfo.Call("setAppUrl", appUrl);
            }
            internal AndroidJavaObject GetAndroidJavaObject()
            {
                return dyMicroAPPInfo;
            }
        }

    }


}
