/*
 * Places new mech bases on the platform slots held by Plantform3D and resets bases being dragged.
 * It writes into Plantform3D's plantforms_go and goState arrays: a slot is marked 2 while the base
 * grows in with its collider off, and set to 0 with the collider on once the tween ends. Tweens
 * use unscaled time, so placement finishes even while the game is paused.
 */
using DG.Tweening;
using UnityEngine;

public class FortGenerate3D : MonoBehaviour
{
    Plantform3D plantform3D;

    [HideInInspector]
    public float spaceSize;
    [HideInInspector]
    public float plantformSize;

    private static FortGenerate3D instance;
    public static FortGenerate3D Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        // Scales for bases on slots 0 to 9 and on higher slots.
        spaceSize = 0.71428573f;
        plantformSize = 0.9285714f;
    }

    // Start is called before the first frame update
    void Start()
    {
        plantform3D = Plantform3D.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            // Pressing D clears every saved PlayerPrefs value.
            PlayerPrefs.DeleteAll();
        }
    }

    /// <summary>
    /// 投放机甲底座
    /// </summary>
    public GameObject GenerateFort(int index, GameObject fortGO)
    {
        // The base grows to 1.3 times its size in 0.25 s, then settles to size in 0.1 s; only then
        // are its start position and slot recorded.
        Transform thisPlantform = plantform3D.plantforms[index];
        GameObject go = Instantiate(fortGO);
        if (PlayerPrefs.GetInt("DragGuide", 0) == 0)
        {
            // While the drag guide has not been finished, the newest base becomes the guide's drag
            // start.
            GuideManager.Instance.draggStart = go.transform;
        }
        TankMerge3D tankMerge = go.GetComponent<TankMerge3D>();
        plantform3D.plantforms_go[index] = go.transform;
        plantform3D.goState[index] = 2;
        float size = spaceSize;
        go.transform.SetParent(thisPlantform);
        go.GetComponent<SphereCollider>().enabled = false;
        if (index <= 9)
        {
            size = spaceSize;
            go.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            size = plantformSize;
            go.transform.localPosition = new Vector3(0, 0, 0);
        }
        go.transform.localScale = Vector3.zero;
        go.transform.DOScale(new Vector3(size * 1.3f, size * 1.3f, size * 1.3f), 0.25f).OnComplete(() =>
        {
            go.transform.DOScale(new Vector3(size, size, size), 0.1f).OnComplete(() =>
            {
                tankMerge.initPos = go.transform.position;
                tankMerge.plantformIndex = index;
                plantform3D.goState[index] = 0;
                go.GetComponent<SphereCollider>().enabled = true;
                // Bases on slots above 9 start shooting; bases on slots 0 to 9 get their rotation
                // reset.
                if (index > 9)
                {
                    tankMerge.shootBall.shootSwitch = true;
                }
                else
                {
                    go.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
            }).SetUpdate(true);
        }).SetUpdate(true);
        return go;
    }

    /// <summary>
    /// 投放机甲底座
    /// </summary>
    public GameObject GenerateFort(GameObject fortGO)
    {
        // Only slots 0 to 9 are searched, lowest first; null is returned when all of them are
        // filled.
        Transform[] plantforms_go = plantform3D.plantforms_go;
        for (int i = 0; i <= 9; i++)
        {
            if (plantforms_go[i] == null)
            {
                Transform thisPlantform = plantform3D.plantforms[i];
                GameObject go = Instantiate(fortGO);
                TankMerge3D tankMerge = go.GetComponent<TankMerge3D>();
                plantform3D.plantforms_go[i] = go.transform;
                plantform3D.goState[i] = 2;
                go.transform.SetParent(thisPlantform);
                go.GetComponent<SphereCollider>().enabled = false;
                go.transform.localPosition = new Vector3(0, 0, 0);
                go.transform.localScale = Vector3.zero;
                go.transform.DOScale(new Vector3(spaceSize, spaceSize, spaceSize), 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    tankMerge.initPos = go.transform.position;
                    // The lambda captures the loop variable i, which keeps its value because the
                    // method returns right after creating the tween.
                    tankMerge.plantformIndex = i;
                    plantform3D.goState[i] = 0;
                    go.GetComponent<SphereCollider>().enabled = true;
                }).SetUpdate(true);
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// 重置被拖拽中的机甲
    /// </summary>
    public void ResetDragFort()
    {
        // Every slot in state 1 that holds a base gets ResetFort, then Plantform3D.CloseLight is
        // called.
        for (int i = 0; i < plantform3D.plantforms.Length; i++)
        {
            if (plantform3D.goState[i] == 1)
            {
                if (plantform3D.plantforms_go[i] != null)
                {
                    plantform3D.plantforms_go[i].GetComponent<TankMerge3D>().ResetFort();
                }
            }
        }
        Plantform3D.Instance.CloseLight();
    }
}
