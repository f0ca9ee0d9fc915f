/*
 * Points a 2D projectile along its velocity every frame, switches to the child "speed" trail while
 * ShootShop reports speedUp, and destroys it after seven seconds or on touching a "Down"-tagged
 * collider.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    Rigidbody2D rig;
    void Start()
    {
        rig = GetComponent<Rigidbody2D>();
        if (ShootShop.Instance && ShootShop.Instance.speedUp)
        {
            GetComponent<TrailRenderer>().enabled = false;
            transform.Find("speed").GetComponent<TrailRenderer>().enabled = true;
        }
        Destroy(gameObject, 7);
    }

    void Update()
    {
        transform.up = rig.velocity;
    }
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.transform.tag == "Down")
        {
            Destroy(gameObject);
        }
    }
}
