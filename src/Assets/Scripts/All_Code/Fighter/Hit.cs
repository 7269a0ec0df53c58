/*
 * A trigger hitbox that applies itself at most once to each CanHit it overlaps. It ends after
 * stayTime seconds, or on its first accepted hit when destroyOnHit is set. Ending either destroys
 * the object or only disables the component, depending on destroyObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hit : MonoBehaviour
{
    public Fighter parent;
    public float damage = 10, power = 10, basePowerMult = 1, radialPortion = 0, stayTime = 0.1f;
    public Vector2 direction = Vector2.right;
    public bool destroyOnHit, destroyObject, hurtParent, destroyed;

    float time;
    List<CanHit> hits = new List<CanHit>();

    public void ResetTimer()
    {
        time = 0;
    }

    public void ResetHits()
    {
        hits.Clear();
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time >= stayTime)
        {
            Finish();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        Touch(col);
    }

    void OnTriggerStay2D(Collider2D col)
    {
        Touch(col);
    }

    void Touch(Collider2D col)
    {
        CanHit target = col.GetComponent<CanHit>();
        // A target already in hits is skipped. A target that refused the hit is not added, so it
        // is tried again on each stay callback while it overlaps.
        if (destroyed || target == null || hits.Contains(target))
        {
            return;
        }
        // Touching its own fighter goes to the move set's FriendlyTouch instead, unless hurtParent
        // is set.
        if (parent != null && (Object)target == parent && !hurtParent)
        {
            parent.GetComponent<MoveSet>().FriendlyTouch(this);
            return;
        }
        if (target.Hit(this))
        {
            hits.Add(target);
            if (destroyOnHit)
            {
                Finish();
            }
        }
    }

    void Finish()
    {
        // destroyed limits Finish to one run and makes Touch ignore later contacts. This matters
        // when the component is only disabled, since Unity still sends trigger messages to
        // disabled scripts.
        if (destroyed)
        {
            return;
        }
        destroyed = true;
        if (destroyObject)
        {
            Destroy(gameObject);
        }
        else
        {
            enabled = false;
        }
    }

    public static Hit CreateHitbox(Fighter parent, Vector3 position, float damage)
    {
        GameObject g = new GameObject("Hitbox");
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = Vector2.one;
        return Setup(g.AddComponent<Hit>(), parent, position, damage);
    }

    public static Hit CreateHitbox(GameObject prefab, Fighter parent, Vector3 position, float damage)
    {
        // The prefab must have a Hit, and Setup then overwrites its damage with the argument.
        return Setup(Instantiate(prefab).GetComponent<Hit>(), parent, position, damage);
    }

    static Hit Setup(Hit h, Fighter parent, Vector3 position, float damage)
    {
        h.parent = parent;
        h.transform.position = position;
        h.damage = damage;
        return h;
    }
}
