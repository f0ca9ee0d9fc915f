/*
 * Turns a fort toward targets by easing transform.forward each frame. Outside battle, a fort whose
 * ShootBall is switched on turns toward the nearest brick on enable. Platforms above index 9
 * follow the mouse's floor point while BattleTargeting.targeting_self is set. BattleAim and
 * IOBattleAim start endless loops for two battle styles: manual-or-auto aiming, and alternating
 * between own bricks and Battle's nearest brick. In every case the aim vector is the fort's
 * position minus the target's.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankController : MonoBehaviour
{
    /// <summary>
    /// Refilled on each GetNearestBrick call.
    /// </summary>
    Transform[] bricks;
    private void OnEnable()
    {
        // Started by name, as StartRotate is, because StopCoroutine with a string only stops
        // coroutines started by that string; StartRotateSlef runs for as long as the object stays
        // enabled.
        StartCoroutine("StartRotateSlef");
        
        TankMerge3D tank = GetComponent<TankMerge3D>();
        if (tank &&tank.shootBall.shootSwitch)
        {
            RotateToBrick();
        }

    }
    //得到最近的木块
    Transform GetNearestBrick()
    {
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        // Returns the fort's own transform when no bricks exist; callers compare against transform
        // to detect this case.
        if(bricks.Length==0)return transform;

        this.bricks = new Transform[bricks.Length];
        for (int i = 0; i < bricks.Length; i++)
        {
            this.bricks[i] = bricks[i].transform;
        }


        float dis;
        float temDis;
        Transform nearestBrick;
        dis = 0;
        temDis = 0;
        nearestBrick = this.bricks[0];
        for (int i = 0; i < this.bricks.Length; i++)
        {
            // Uses full 3D distance; on a tie the earlier brick stays, since only a strictly
            // smaller distance replaces it.
            dis = Vector3.Distance(this.bricks[i].position, transform.position);
            if (i == 0)
            {
                temDis = dis;
                nearestBrick = this.bricks[0];
            }
            if (dis < temDis)
            {
                temDis = dis;
                nearestBrick = this.bricks[i];
            }


        }
        return nearestBrick;
    }

    private void RotateToBrick()
    {
        // The direction is computed once, so the turn keeps heading for it even if the brick
        // moves.
        Vector3 targetDirction = -GetNearestBrick().position + transform.position;
        StartCoroutine("StartRotate", targetDirction);
    }

    IEnumerator StartRotate(Vector3 targetDirction)
    {
        while (true)
        {
            if (!BattleTargeting.Instance.targeting_self)
            {
                // Each frame moves forward a deltaTime/3 fraction toward the target, about 0.0056
                // at 60 fps, so the turn slows as it closes in. It ends when the normalized
                // vectors are within 0.01, and it pauses without ending while targeting_self is
                // set.
                transform.forward = Vector3.Lerp(transform.forward, targetDirction, Time.deltaTime / 3);
                if (Vector3.Distance(transform.forward.normalized, targetDirction.normalized) < 0.01f)
                {

                    yield break;

                }
            }
            
            
            yield return null;

        }
        
    }


    IEnumerator StartRotateSlef()
    {
        while (true)
        {
            if (BattleTargeting.Instance.targeting_self)
            {
                int plantformIndex = GetComponent<TankMerge3D>().plantformIndex;

                // Also requires goState 0 for the platform, the same test AimNearestBrick uses.
                if (plantformIndex > 9 && Plantform3D.Instance.goState[plantformIndex] == 0)
                {
                    Vector3 targetDirction = -GetMousPos() + transform.position;
                    transform.forward = Vector3.Lerp(transform.forward, targetDirction, Time.deltaTime / 1.5f);
                }
                
            }
            
            yield return null;
        }
    }

//战斗模式自动转向
    public void BattleAim()
    {
        // The two loops run side by side, each acting only in its own targeting_self state.
        StartCoroutine(BattleAimIE());
        StartCoroutine(AutoBattleAimIE());
    }
    
    private IEnumerator BattleAimIE()
    {
        while (true)
        {
            if (BattleTargeting.Instance.targeting_self)
            {
                Vector3 targetDirction = -GetMousPos() + transform.position;
                transform.forward = Vector3.Lerp(transform.forward, targetDirction, Time.deltaTime / 1.5f);
            }
            
            yield return null;
        }
    }


    IEnumerator AutoBattleAimIE()
    {
        while (true)
        {
            if (!BattleTargeting.Instance.targeting_self)
            {
                Transform nearestBrick = GetNearestBrick();
                if (nearestBrick != transform)
                {
                    Vector3 targetDirction = -nearestBrick.position + transform.position;
                    
                    // This inner turn does not re-check targeting_self, so it runs to completion
                    // even if manual aiming starts meanwhile.
                    while (true)
                    {
                      
                            transform.forward = Vector3.Lerp(transform.forward, targetDirction, Time.deltaTime / 2);
                            if (Vector3.Distance(transform.forward.normalized, targetDirction.normalized) < 0.01f)
                            {

                                break;

                            }
                            
                            yield return null;
                   

                    }
                }
            }
            
            // Picks a new target every 0.2 seconds after a turn ends or when nothing can be aimed
            // at.
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void IOBattleAim()
    {
        StartCoroutine(IOBattleAimIE());
    }

    IEnumerator IOBattleAimIE()
    {
        //转向砖块
        while (true)
        {
            // The phase budget shrinks by frame time while turning and by 0.3 per poll, and the
            // phase ends at the first poll where it is negative. Example: a budget of 2.5 with an
            // already aligned target needs nine polls to reach -0.2, about 2.7 seconds.
            float time = Random.Range(2f,4f);
            while (true)
            {
                Transform nearestBrick = GetNearestBrick();
                if (nearestBrick != transform)
                {
                    Vector3 targetDirction = -nearestBrick.position + transform.position;
                    
                    while (true)
                    {
                      
                            transform.forward = Vector3.Lerp(transform.forward, targetDirction, Time.deltaTime / 3);
                            if (Vector3.Distance(transform.forward.normalized, targetDirction.normalized) < 0.01f)
                            {

                                break;

                            }
                            time -= Time.deltaTime;
                            yield return null;
                   

                    }
                }

                if (time < 0)
                {
                    break;
                }
                time -= 0.3f;
                yield return new WaitForSeconds(0.3f);
            }
            
            //转向其他玩家tbrick
            time = Random.Range(3f, 8f);
            while (true)
            {
                // When Battle returns null, this phase only counts down in 0.3-second polls.
                Transform otherBrick = Battle.Instance.GetNearestBrick();
                if (otherBrick != null)
                {
                    Vector3 targetDirction = -otherBrick.position + transform.position;
                    
                    while (true)
                    {
                      
                            transform.forward = Vector3.Lerp(transform.forward, targetDirction, Time.deltaTime / 3);
                            if (Vector3.Distance(transform.forward.normalized, targetDirction.normalized) < 0.01f)
                            {

                                break;

                            }
                            time -= Time.deltaTime;
                            yield return null;
                   

                    }
                }

                if (time < 0)
                {
                    break;
                }
                time -= 0.3f;
                yield return new WaitForSeconds(0.3f);
            }

            yield return null;
        }
    }



    public void AimNearestBrick()
    {
        int plantformIndex = GetComponent<TankMerge3D>().plantformIndex;

        if (plantformIndex > 9 && Plantform3D.Instance.goState[plantformIndex] == 0)
        {
           RotateToBrick();
        }

    }
    public void StopAimNearestBrick()
    {
        // This reaches only StartRotate runs started by name, which are the ones RotateToBrick
        // starts.
        StopCoroutine("StartRotate");
    }
    Vector3 GetMousPos()
    {
        // Takes the first floor-tagged hit in RaycastAll's array, which is not sorted by distance.
        // When nothing tagged floor is hit it returns the origin, so the aim vector becomes the
        // fort's own position.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        foreach (RaycastHit hit in hits)
        {
            if (hit.transform.tag == "floor")
            {
                return hit.point + new Vector3(0, 0, 0);
            }
        }

        return Vector3.zero;
    }
   
}
