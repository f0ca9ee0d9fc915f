/*
 * Scrolls a camera along z with vertical mouse drags, kept between cameraStartPos and
 * cameraEndPos, which other scripts assign. A polling coroutine starts MoveScene on press and
 * stops it on release.
 */
using System.Collections;
using UnityEngine;

public class ScrollView3D : MonoBehaviour
{
    private static ScrollView3D instance;
    public static ScrollView3D Instance
    {
        get
        {
            return instance;
        }
    }

    public Transform cameraTrans;
    private Vector3 mouseStart;
    [HideInInspector]
    public Vector3 cameraStartPos;
    [HideInInspector]
    public Vector3 cameraEndPos;

    void Awake()
    {
        instance = this;
    }
    void OnEnable()
    {
        StartCoroutine(CheckMousePos());
    }
    IEnumerator CheckMousePos()
    {
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseStart = Input.mousePosition;
                // Started and stopped by the same string, which StopCoroutine needs to find it.
                StartCoroutine("MoveScene");
            }
            if (Input.GetMouseButtonUp(0))
            {
                StopCoroutine("MoveScene");
            }
            yield return null;
        }
    }
    IEnumerator MoveScene()
    {
        float mouseMove = 0;
        while (true)
        {
            // Distance is measured from the press point, so holding still after a drag keeps
            // scrolling at that rate.
            mouseMove = Input.mousePosition.y - mouseStart.y;

            // Beyond a bound and dragging further outward, the camera eases back toward that bound
            // instead of moving on.
            if (cameraTrans.position.z >= cameraEndPos.z && mouseMove > 0)
            {
                cameraTrans.position = Vector3.Lerp(cameraTrans.position, cameraEndPos, Time.deltaTime);
            }
            else if (cameraTrans.position.z <= cameraStartPos.z && mouseMove < 0)
            {
                cameraTrans.position = Vector3.Lerp(cameraTrans.position, cameraStartPos, Time.deltaTime);
            }
            else
            {
                // Example: 108 px up on a 1080 px screen gives addPos -1, moving the camera +1 on
                // z each frame.
                float addPos = (-mouseMove) / Screen.height * 10;
                cameraTrans.position -= new Vector3(0, 0, addPos);
            }
            yield return null;
        }
    }
    public void ResetCamera()
    {
        cameraTrans.position = cameraStartPos;
    }
}
