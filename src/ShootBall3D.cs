/*
 * Fires balls from a fort in a loop while shootSwitch is on, from generatePos and, when
 * shootDouble is set, also from generatePos2. With a ShopManager present, balls come from
 * EasyObjectPool under "ball" plus fortLv, and their attack is scaled by the upgrade multiplier,
 * rank attack bonus and saved pointAdd. Without one, the ball prefab is instantiated with the raw
 * attack. BattleShoot fires one pooled ball on demand, tagged "ownFort", and doubles its attack
 * while BattleTargetingSelf reports bowing.
 */
using System.Collections;
using UnityEngine;

public class ShootBall3D : MonoBehaviour
{
    /// <summary>
    /// Base damage per ball; Progress.GetCurPower adds attack divided by shootRate.
    /// </summary>
    public float shootAtack = 1;
    /// <summary>
    /// Seconds between volleys in Shoot; values under 0.5 switch to the second shot sound.
    /// </summary>
    public float shootRate = 0.5f;
    public float shootSpeed = 500;
    public GameObject ball;

    private Transform ballParent;

    private Transform generagePos;
    private Transform generagePos2;

    public bool shootSwitch = false;
    public bool shootDouble = false;

    /// <summary>
    /// Pool key suffix: fortLv 3 draws from pool "ball3".
    /// </summary>
    public int fortLv;
    /// <summary>
    /// Chooses the tag of pooled balls fired while the shop object is inactive: "ownFort" when
    /// true, otherwise "ioFort".
    /// </summary>
    [HideInInspector]
    public bool ownFort = false;

    /// <summary>
    /// Extra attack multiplier read from PlayerPrefs in OnEnable, 1 when unset.
    /// </summary>
    private float pointAdd;
    void OnEnable()
    {
        // Runs on every enable and expects a scene object named BallParent and children named
        // generatePos and generatePos2.
        ballParent = GameObject.Find("BallParent").transform;
        generagePos = transform.Find("generatePos");
        generagePos2 = transform.Find("generatePos2");
        StartCoroutine(Shoot());

        pointAdd = PlayerPrefs.GetFloat("pointAdd", 1);
    }
    IEnumerator Shoot()
    {
        while (true)
        {
            // While shootSwitch is off, the loop only waits a frame, so switching it on fires on
            // the next frame.
            if (shootSwitch)
            {
                if (shootRate >= 0.5f)
                {
                    AudioManager.Instance.PlayAudio("shootAudio");
                }
                else
                {
                    AudioManager.Instance.PlayAudio("shootAudio2");
                }

                GameObject clone;
                if (ShopManager.Instance)
                {
                    clone = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("ball" + fortLv, generagePos.position, Quaternion.identity, ballParent);
                    ClearTrail(clone);
                    // Attack equals shootAtack × upAddition[upLevel − 1] × (100 +
                    // rankAddition_ATK)/100 × pointAdd. Example: 2 × 1.5 × 1.2 × 1 = 3.6.
                    float upRatio = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
                    float rankATKAddition = (100 + PlayerPrefs.GetFloat("rankAddition_ATK", 0)) / 100;
                    clone.GetComponent<BallAtk>().atk = shootAtack * upRatio * rankATKAddition * pointAdd;

                    // Tags are reassigned only while the shop is hidden; otherwise the pooled ball
                    // keeps the tag it had.
                    if (!ShopManager.Instance.gameObject.activeSelf)
                    {
                        if (ownFort)
                        {
                            clone.tag = "ownFort";
                        }
                        else
                        {
                            clone.tag = "ioFort";
                        }
                    }
                }
                else
                {
                    clone = Instantiate(ball, generagePos.position, Quaternion.identity, ballParent);
                    clone.GetComponent<BallAtk>().atk = shootAtack;
                }
                // Force goes along the fort's forward axis at 70% of shootSpeed, and the ball is
                // turned to match the fort.
                clone.GetComponent<Rigidbody>().AddForce(transform.forward * shootSpeed * 0.7f);
                clone.transform.rotation = transform.rotation;

                if (shootDouble)
                {
                    GameObject clone2;
                    if (ShopManager.Instance)
                    {
                        clone2 = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("ball" + fortLv, generagePos2.position, Quaternion.identity, ballParent);
                        ClearTrail(clone2);
                        float upRatio = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
                        float rankATKAddition = (100 + PlayerPrefs.GetFloat("rankAddition_ATK", 0)) / 100;
                        clone2.GetComponent<BallAtk>().atk = shootAtack * upRatio * rankATKAddition * pointAdd;
                        if (!ShopManager.Instance.gameObject.activeSelf)
                        {
                            if (ownFort)
                            {
                                clone2.tag = "ownFort";
                            }
                            else
                            {
                                clone2.tag = "ioFort";
                            }
                        }
                    }
                    else
                    {
                        clone2 = Instantiate(ball, generagePos2.position, Quaternion.identity, ballParent);
                        clone2.GetComponent<BallAtk>().atk = shootAtack;
                    }
                    clone2.GetComponent<Rigidbody>().AddForce(transform.forward * shootSpeed * 0.7f);
                    clone2.transform.rotation = transform.rotation;
                }

                // Waits shootRate seconds, multiplied by ShootShop3D.speed outside battle when
                // that shop exists, plus the frame at the loop end. Example: rate 0.5 and speed
                // 0.5 give 0.25 s.
                if (ShootShop3D.Instance)
                {
                    if (Battle.Instance.battling)
                    {
                        yield return new WaitForSeconds(shootRate);
                    }
                    else
                    {
                        yield return new WaitForSeconds(shootRate * ShootShop3D.Instance.speed);
                    }
                }
                else
                {
                    yield return new WaitForSeconds(shootRate);
                }
            }
            yield return null;
        }
    }
    public void BattleShoot()
    {
        if (shootRate >= 0.5f)
        {
            AudioManager.Instance.PlayAudio("shootAudio");
        }
        else
        {
            AudioManager.Instance.PlayAudio("shootAudio2");
        }

        GameObject clone = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("ball" + fortLv, generagePos.position, Quaternion.identity, ballParent);
        ClearTrail(clone);
        float upRatio = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
        float rankATKAddition = (100 + PlayerPrefs.GetFloat("rankAddition_ATK", 0)) / 100;
        clone.GetComponent<BallAtk>().atk = shootAtack * upRatio * rankATKAddition * pointAdd;
        clone.tag = "ownFort";
        clone.GetComponent<Rigidbody>().AddForce(transform.forward * shootSpeed * 0.7f);
        clone.transform.rotation = transform.rotation;

        // While bowing, the ball gets its BattlePower effect and twice the attack.
        if (BattleTargetingSelf.Instance.bowing)
        {
            clone.GetComponent<Ball3D>().BattlePower();
            clone.GetComponent<BallAtk>().atk *= 2;
        }
    }
    void ClearTrail(GameObject go)
    {
        // Clears leftover trail points on a pooled ball, so no streak is drawn from its previous
        // position.
        foreach (TrailRenderer item in go.GetComponentsInChildren<TrailRenderer>())
        {
            item.Clear();
        }
    }
}
