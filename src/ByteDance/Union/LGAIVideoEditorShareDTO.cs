/*
 * Wraps a Java video-editor share object: the constructor creates it and sets its activity from
 * LightGameSDK, each setter writes one named field on it, and GetAndroidJavaObject hands the same
 * object to the Java SDK.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public class LGAIVideoEditorShareDTO
    {
        private AndroidJavaObject editShareDTO;

        public LGAIVideoEditorShareDTO()
        {
             // Set looks up each field by name through JNI at runtime, so the strings passed in
             // the setters below must match the Java class fields.
             editShareDTO = new AndroidJavaObject("com.ss.union.sdk.videoshare.dto.LGAIVideoEditorShareDTO");
            
            if (editShareDTO != null)
            {
                editShareDTO.Set("activity", LightGameSDK.GetActivity());
            }
        }

        public void SetInputVideoPath(string inputVideoPath)
        {
            editShareDTO.Set("inputVideoPath", inputVideoPath);
        }
        
        public  void SetDyShareAfterEditoredVideo(bool share)
        {
            editShareDTO.Set("dyShareAfterEditedVideo", share);
        }

        public void SetBackClass(string backClassPath)
        {
            editShareDTO.Set("backClassName", backClassPath);
        }
        
        public void SetDyMicroAPPInfo(LGDouyinShareDTO.DyMicroAPPInfo dyMicroAPPInfo)
        {
            // The Java field gets a reference to the wrapper's Java object, not a copy, so later
            // setter calls on that DyMicroAPPInfo still show up here.
            editShareDTO.Set("dyMicroAppInfo", dyMicroAPPInfo.GetAndroidJavaObject());
        }
        
        public AndroidJavaObject GetAndroidJavaObject()
        {
            return editShareDTO;
        }
    }
}
