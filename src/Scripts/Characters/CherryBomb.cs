/*
 * A timed bomb: it plays its flash animation once under one second remains, then at four seconds
 * it spawns the explosion hitbox at its position and destroys itself.
 */
using UnityEngine;

public class CherryBomb : MonoBehaviour
{

    private float timer = 4;

    void Update()
    {
        timer -= Time.deltaTime;

        if (timer < 1)
        {
            GetComponentInChildren<AnimSet>().SetAnimation("flash");

            if (timer <= 0)
            {
                Explode();
            }
        }
    }

    public void Explode()
    {
        GameObject g = Tools.Create("Hitboxes/Goblin Bomb Explosion");
        g.transform.position = transform.position;
        Destroy(gameObject);
    }
}
