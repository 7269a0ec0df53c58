/*
 * Each frame sets velocity to speed along direction, whatever direction's length; a zero direction
 * stops it.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    public Vector2 direction;
    public float speed = 20;

    Rigidbody2D rig;

    void Awake()
    {
        rig = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        rig.velocity = direction.normalized * speed;
    }
}
