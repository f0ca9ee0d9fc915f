/*
 * Lets the player drag one fort on the slot board through Unity's mouse callbacks. A press checks
 * the slot, any open popups and the guides, then marks the slot busy with goState 1. Drag and
 * release cast rays to move the fort over the floor and to find the slot or trash under the
 * pointer. Release then removes, moves, merges or resets the fort, and the board is saved.
 * Plantform3D's plantforms_go and goState arrays, indexed by slot, are shared state, and each
 * outcome must leave them matching this fort's plantformIndex.
 */
using UnityEngine;

/// <summary>
/// 拖拽炮台：按下拿起，拖到格子上高亮，松开时同级合成、空格移动、垃圾桶删除，否则放回原位。
/// Slots 10 and up shoot, 0 to 9 are storage.
/// </summary>
public class TankMerge3D : MonoBehaviour
{
    /// <summary>
    /// This must equal the slot whose plantforms_go entry is this transform, or presses are
    /// ignored.
    /// </summary>
    [HideInInspector]
    public int plantformIndex;
    [HideInInspector]
    public Vector3 initPos;
    public ShootBall3D shootBall;

    private bool dragging;
    private int targetIndex = -1;//指针下的格子
    private bool overTrash;

    private void OnMouseDown()
    {
        Plantform3D plantform3D = Plantform3D.Instance;
        // Not before the spawn tween has set the slot, nor while the slot is busy.
        if (plantform3D.plantforms_go[plantformIndex] != transform || plantform3D.goState[plantformIndex] != 0)
        {
            return;
        }
        // Any open popup blocks dragging.
        if (Gold.Instance.popCount > 0)
        {
            return;
        }
        GuideManager guide = GuideManager.Instance;
        // 垃圾桶引导时游戏暂停，只能拖引导的炮台
        if (guide.trashGuiding ? guide.trashStart != transform : Time.timeScale == 0)
        {
            return;
        }
        if (guide.buyGuiding ||
            guide.automergeGuiding ||
            guide.aimGuiding ||
            guide.speedupGuiding ||
            guide.ufoGuiding ||
            guide.challengeGuiding ||
            guide.turntableGuiding ||
            guide.rankupGuiding ||
            guide.bankGuiding ||
            guide.battleGuiding ||
            guide.menuGuiding)
        {
            return;
        }
        dragging = true;
        // A busy slot fails CanMerge for other drags and refuses a second press here. Reset, move
        // and removal set it back to 0.
        plantform3D.goState[plantformIndex] = 1;
        PopManager.Instance.TrashcanPop.SetActive(true);
    }

    private void OnMouseDrag()
    {
        if (dragging)
        {
            // 拖炮台时场景不滚动
            ScrollView3D.Instance.StopCoroutine("MoveScene");
            FollowPointer();
        }
    }

    private void OnMouseUp()
    {
        if (!dragging)
        {
            return;
        }
        // Sampled once more so the drop uses the pointer's final position, not the last drag
        // frame.
        FollowPointer();
        dragging = false;
        Plantform3D plantform3D = Plantform3D.Instance;
        plantform3D.CloseLight();
        PopManager.Instance.TrashcanPop.SetActive(false);

        if (overTrash)
        {
            RemoveFort();
        }
        else if (targetIndex == -1 || targetIndex == plantformIndex || GuideManager.Instance.trashGuiding)
        {
            ResetFort();
        }
        else if (plantform3D.plantforms_go[targetIndex] == null)
        {
            MoveFort(targetIndex);
        }
        else if (CanMerge(plantform3D.plantforms_go[targetIndex], targetIndex))
        {
            MergeFort(plantform3D.plantforms_go[targetIndex]);
        }
        else
        {
            ResetFort();
        }
        // Saved after every outcome, a reset included.
        plantform3D.SaveFort();
    }

    /// <summary>
    /// 放回原位
    /// </summary>
    public void ResetFort()
    {
        dragging = false;
        transform.position = initPos;
        Plantform3D.Instance.goState[plantformIndex] = 0;
        PopManager.Instance.TrashcanPop.SetActive(false);
    }

    /// <summary>
    /// Moves the fort over the floor point under the pointer and finds the slot or the trash there.
    /// </summary>
    void FollowPointer()
    {
        // Cleared on each call, so a slot or the trash seen in an earlier frame is not kept.
        targetIndex = -1;
        overTrash = false;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // RaycastAll gives hits in no set order; if hits fall under several slots, the last one
        // checked wins.
        foreach (RaycastHit hit in Physics.RaycastAll(ray))
        {
            // The fort is a child of its slot, so without this its own colliders would make its
            // slot the target.
            if (IsUnder(hit.transform, transform))
            {
                continue;
            }
            if (hit.transform.tag == "floor")
            {
                // Keeps initPos.y, so the fort slides at its slot's height.
                transform.position = new Vector3(hit.point.x, initPos.y, hit.point.z);
            }
            else if (IsUnder(hit.transform, PopManager.Instance.TrashcanPop.transform))
            {
                overTrash = true;
            }
            else
            {
                Transform[] plantforms = Plantform3D.Instance.plantforms;
                for (int i = 0; i < plantforms.Length; i++)
                {
                    // Any descendant counts, so a hit on another fort sitting in slot 12 gives
                    // targetIndex 12.
                    if (IsUnder(hit.transform, plantforms[i]))
                    {
                        targetIndex = i;
                    }
                }
            }
        }
        if (targetIndex != -1)
        {
            Plantform3D.Instance.ShowLight(targetIndex);
        }
        else
        {
            Plantform3D.Instance.CloseLight();
        }
    }

    /// <summary>
    /// True also when child is root itself; walks up parents until null.
    /// </summary>
    bool IsUnder(Transform child, Transform root)
    {
        for (Transform t = child; t != null; t = t.parent)
        {
            if (t == root)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An idle fort of the same level, below the top level.
    /// </summary>
    bool CanMerge(Transform other, int index)
    {
        // Forts that can merge share a GameObject name, and "Package" objects never merge. If
        // forts has 50 entries, a level-49 fort can merge and a level-50 one cannot.
        return Plantform3D.Instance.goState[index] == 0 &&
            !other.name.Contains("Package") &&
            other.name == name &&
            shootBall.fortLv < FortManager3D.Instance.forts.Length;
    }

    //移动到空格子
    void MoveFort(int index)
    {
        Plantform3D plantform3D = Plantform3D.Instance;
        // The old slot is freed before the new one is claimed, so the fort is never listed in two
        // slots.
        plantform3D.plantforms_go[plantformIndex] = null;
        plantform3D.goState[plantformIndex] = 0;
        plantform3D.plantforms_go[index] = transform;
        plantformIndex = index;
        transform.SetParent(plantform3D.plantforms[index]);
        transform.localPosition = Vector3.zero;
        // Storage slots 0 to 9 use spaceSize and shooting slots use plantformSize.
        float size = index <= 9 ? FortGenerate3D.Instance.spaceSize : FortGenerate3D.Instance.plantformSize;
        transform.localScale = new Vector3(size, size, size);
        // Refreshed so a later reset returns here, not to the old slot.
        initPos = transform.position;
        if (index > 9)
        {
            shootBall.shootSwitch = true;
            GetComponent<TankController>().AimNearestBrick();
            if (GuideManager.Instance.dragGuiding)
            {
                // The saved flag keeps the drag guide from starting again.
                PlayerPrefs.SetInt("DragGuide", 1);
                GuideManager.Instance.StopDragGuide();
                // 引导结束，开始生成砖块
                BrickGenerate.Instance.GenerateNewBrick();
            }
        }
        else
        {
            shootBall.shootSwitch = false;
            GetComponent<TankController>().StopAimNearestBrick();
            // Aiming has stopped, so the turned fort faces forward again in storage.
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    //丢进垃圾桶
    void RemoveFort()
    {
        Plantform3D.Instance.plantforms_go[plantformIndex] = null;
        Plantform3D.Instance.goState[plantformIndex] = 0;
        // Destroy finishes at the end of the frame; the slot entries above are already cleared.
        Destroy(gameObject);
        if (GuideManager.Instance.trashGuiding)
        {
            PlayerPrefs.SetInt("TrashGuide", 1);
            GuideManager.Instance.StopTrashGuide();
            // Restores the speed that the trash guide had paused.
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Merges into the next level on the target's slot as the auto-merge does, then hands the merge
    /// guide on to the drag guide.
    /// </summary>
    void MergeFort(Transform target)
    {
        AutoMergePop.Instance.MergeFort(target, transform, () =>
        {
            // 合成引导完成，接着拖拽引导（新炮台已是 draggStart）
            if (GuideManager.Instance.mergeGuiding)
            {
                PlayerPrefs.SetInt("MergeGuide", 1);
                GuideManager.Instance.StopMergeGuide();
                // The drag guide starts only if it has not been finished before.
                if (PlayerPrefs.GetInt("DragGuide", 0) == 0)
                {
                    GuideManager.Instance.DragGuide();
                }
            }
        });
    }
}
