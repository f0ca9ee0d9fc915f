/*
 * Fits the camera and UI to the screen's height-to-width ratio at start and keeps the screen from
 * sleeping. Shop UI positions are saved before InitCameraPos runs, so its offsets always start
 * from the positions set in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameAdaptation : MonoBehaviour
{
    public Transform[] uis;
    public Transform pos755;
    public Transform pos1124;
    public Transform[] shopUIs;
    Vector3[] shopUIsPos;
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        float ratio = Screen.height * 1f / Screen.width;
        
        // Only ratios within 0.01 of 2.16 move these elements: for 1080×2340 the ratio is about
        // 2.1667, so each moves down 2340 × 0.017 ≈ 39.8 units.
        if (Mathf.Abs(ratio-2.16f)<0.01f)
        {
            for (int i = 0; i < uis.Length; i++)
            {
                uis[i].localPosition -= new Vector3(0, Screen.height * 0.017f, 0);
            }
        }

        shopUIsPos = new Vector3[shopUIs.Length];
        for (int i = 0; i < shopUIs.Length; i++)
        {
            shopUIsPos[i] = shopUIs[i].localPosition;

        }

        InitCameraPos();
    }

    void InitCameraPos()
    {
        float ratio = Screen.height * 1f / Screen.width;
        if (ratio > 1.75f)
        {
            // Blends from pos755 at ratio 1.76 to pos1124 at 2.16, e.g. ratio 1.96 gives t = 0.5,
            // the midpoint. Ratios past either end push t outside 0..1 and extrapolate beyond
            // those points.
            float t = (ratio - 1.76f) / (2.16f - 1.76f);
            Vector3 v = pos1124.position - pos755.position;
            Vector3 pos = pos755.position + v * t;
            transform.position = pos;
           
            if(ScrollView3D.Instance)
            {
                ScrollView3D.Instance.cameraStartPos = pos;
                ScrollView3D.Instance.cameraEndPos = pos + new Vector3(0, 0, 39f);
            }

            //--根据相机位置微调UI
            if (PlayerPrefs.GetString("ABTEST", "A") == "B")
            {
                // In test group B, the shop UI moves down by up to 75 units as t falls, e.g. 37.5
                // at t = 0.5.
                float height = (1f - t) * 75F;

                for (int i = 0; i < shopUIs.Length; i++)
                {
                    shopUIs[i].localPosition = shopUIsPos[i] - new Vector3(0, height, 0);

                }
            }

        }
        else//缩小水平视角
        {
            // Narrower screens shrink the camera viewport from both sides: at ratio 1.33, t = 1
            // and the viewport starts at x 0.1 with width 0.8; at 1.75, t ≈ 0.494, giving x ≈
            // 0.049 and width ≈ 0.901.
            float t = 1-(ratio - 1.33f) / (2.16f - 1.33f);
            GetComponent<Camera>().rect = new Rect(0.1f * t, 0f, 1 - 0.1f * t * 2, 1f);
            GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            if(ScrollView3D.Instance)
            {
                ScrollView3D.Instance.cameraStartPos = pos755.position;
                ScrollView3D.Instance.cameraEndPos = pos755.position + new Vector3(0, 0, 39f);
            }


        }
    }
}
