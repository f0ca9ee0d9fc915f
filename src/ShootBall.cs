/*
 * Fires balls from a turret while shootSwitch is on. Each volley spawns shootNumber shots 0.1
 * seconds apart, each shot one or two balls under BallParent, then waits the fire interval. Attack
 * is scaled by shop upgrades when a ShopManager exists. Start looks up BallParent, generatePos and
 * generatePos2 by name, so those objects must exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootBall : MonoBehaviour
{
    //发射基础物
    public GameObject ball;
    public float shootAtack=1.0f;
    public float shootRate =0.5f;
    public float shootSpeed = 500;
    public int shootNumber = 1;
    public float shootSize = 0.2f;
    public Color shootColor = Color.white;
    private Transform ballParent;
    private Transform generagePos;
    private Transform generagePos2;
    /// <summary>
    /// Checked before each volley, so turning it off lets the current volley finish.
    /// </summary>
    public bool shootSwitch;
    /// <summary>
    /// Adds a second ball from generatePos2 on every shot.
    /// </summary>
    public bool shootDouble;
    public int fortLv;
    void Start()
    {
        ballParent = GameObject.Find("BallParent").transform;
        generagePos = transform.Find("generatePos");
        generagePos2 = transform.Find("generatePos2");
        StartCoroutine(Shoot());
    }

    //发射球体
    IEnumerator Shoot()
    {
        // Counts shots in the current volley and returns to 0 when the volley ends.
        int curShoot = 0;
        while (true)
        {
            if (shootSwitch)
            {
                while (true)
                {
                    AudioManager.Instance.PlayAudio("shootAudio");
                    
                    GameObject go = Instantiate(ball, generagePos.position, Quaternion.identity, ballParent);
                    if (ShopManager.Instance)
                    {
                        // upLevel defaults to 1, meaning index 0. Example: shootAtack 1,
                        // upAddition entry 2, rankAddition_ATK 20 gives 1 * 2 * 1.2 = 2.4.
                        float addition = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
                        float defAddition =(100+ PlayerPrefs.GetFloat("rankAddition_ATK",0))/100;
                        go.GetComponent<BallAtk>().atk = shootAtack * addition *defAddition;
                    }
                    else
                    {
                        go.GetComponent<BallAtk>().atk = shootAtack;
                    }
                   
                    // Scales the ball to 1.25 times its prefab size; the force goes along the
                    // turret's up before the rotation is copied.
                    go.transform.localScale *= 1.25f;
                    go.GetComponent<Rigidbody2D>().AddForce(transform.up * shootSpeed);
                    go.transform.rotation = transform.rotation;
                    if (shootDouble)
                    {
                        // The second ball carries the same atk as the first.
                        GameObject go2 = Instantiate(ball, generagePos2.position, Quaternion.identity, ballParent);
                        go2.GetComponent<BallAtk>().atk = go.GetComponent<BallAtk>().atk;
                        go2.transform.localScale *= 1.25f;
                        go2.GetComponent<Rigidbody2D>().AddForce(transform.up * shootSpeed);
                        go2.transform.rotation = transform.rotation;
                    }
                    
                    
                    
                    
                    
                    // The pre-increment counts the shot just fired. With shootNumber 3, shots
                    // leave at 0, 0.1 and 0.2 seconds; any shootNumber of 1 or less gives a single
                    // shot.
                    if (++curShoot >= shootNumber)
                    {
                        curShoot = 0;
                        break;
                    }
                    
                    yield return new WaitForSeconds(0.1f);
                   
                }
                if (ShootShop.Instance)
                {
                    // ShootShop.speed multiplies the interval, so values below 1 fire faster.
                    yield return new WaitForSeconds(shootRate * ShootShop.Instance.speed);
                }
                else
                {
                    yield return new WaitForSeconds(shootRate);
                }
                    
                
            }

            // While shootSwitch is off, the check repeats once per frame.
            yield return null;
        }
    }
}
