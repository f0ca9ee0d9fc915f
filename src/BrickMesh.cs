/*
 * Keeps a scene-wide BrickMesh reference, set in Awake, and measures along z how far the closest
 * tagged brick is from this object; BrickGuoQing uses the result for its alarm check.
 */
using UnityEngine;

public class BrickMesh : MonoBehaviour
{

    /// <summary>
    /// Holds the last BrickMesh to run Awake; it is null until then.
    /// </summary>
    private static BrickMesh instance;

    public static BrickMesh Instance
    {
        get { return instance; }
    }
   
    private void Awake()
    {
        instance = this;
    }

     public float GetNearestDistance()
    {
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        // No bricks yields 0, the same value as a brick level with this object.
        if(bricks.Length==0)return 0;

        Transform[] transforms= new Transform[bricks.Length];
        for (int i = 0; i < bricks.Length; i++)
        {
            transforms[i] = bricks[i].transform;
        }


        float dis;
        float temDis;

        dis = 0;
        temDis = 0;
        for (int i = 0; i < transforms.Length; i++)
        {
            // Only z counts: dis is this object's z minus the brick's z, and the smallest is kept.
            // With this object at z 10 and bricks at z 4 and 12, the values are 6 and -2, so -2 is
            // returned.
            dis = -transforms[i].position.z + transform.position.z;
            if (i == 0)
            {
                temDis = dis;
            }
            if (dis < temDis)
            {
                temDis = dis;
            }


        }
        return temDis;
    }
}
