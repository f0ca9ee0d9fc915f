/*
 * Shows progress through the challenge levels as a bar and a marker for the current twelve-level
 * stage, and saves that stage's pointAdd value to PlayerPrefs.
 */
using UnityEngine;

public class ChallengeSlider : MonoBehaviour
{
    public Transform fg;
    public GameObject[] points;

    private static ChallengeSlider instance;
    public static ChallengeSlider Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        CheckPoint();
    }

    public void CheckPoint()
    {
        int lv = PlayerPrefs.GetInt("maxUnLockLv", 1) - 1;
        int index = lv / 12;
        // The bar's x scale is lv/50, e.g. maxUnLockLv 26 gives lv 25 and a half-length bar.
        fg.localScale = new Vector3(lv * 1.0f / 50f, 1, 1);

        for (int i = 0; i < points.Length; i++)
        {
            if (index == i)
            {
                points[i].SetActive(true);
                SavePointAdd();
            }
            else
            {
                points[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stage 0 writes nothing, so an earlier pointAdd stays; this runs only when a point exists for
    /// the current stage.
    /// </summary>
    private void SavePointAdd()
    {
        int lv = PlayerPrefs.GetInt("maxUnLockLv", 1) - 1;
        int index = lv / 12;
        if (index == 1)
        {
            PlayerPrefs.SetFloat("pointAdd", 1.6f);
        }
        else if (index == 2)
        {
            PlayerPrefs.SetFloat("pointAdd", 2.6f);
        }
        else if (index == 3)
        {
            PlayerPrefs.SetFloat("pointAdd", 3.6f);
        }
        else if (index == 4)
        {
            PlayerPrefs.SetFloat("pointAdd", 6.6f);
        }
    }
}
