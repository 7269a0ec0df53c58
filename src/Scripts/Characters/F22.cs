/*
 * A fighter move set on MoveSet: B drops a missile sideways on the ground or a bomb in the air, X
 * fires a bullet along the facing, and Y is a jet dash of up to three charged boosts. Each boost
 * stores its velocity in launchVelocity, and OnCollisionEnter2D checks impacts against it to set
 * CRASHED and CRASH_CONTACT, which the Y coroutine reads every frame. Effects made during Y are
 * added to destroyOnReset so that a reset removes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class F22 : MoveSet
{

    AudioClip chargeSound;
    AudioClip goSound;
    AudioClip dropSound;
    AudioClip shootSound;
    GameObject jetGo;
    GameObject jetCharge;


    Vector2 CRASH_CONTACT;
    bool CRASHED;

    /// <summary>
    /// The impact speed, measured along the contact normal, must exceed this for a collision to
    /// count as a crash.
    /// </summary>
    float CRASH_THRESHOLD = 30;

    Vector2 launchVelocity = Vector2.zero;

    protected override void Init()
    {
        Y_overrideMovement = true;
        jetGo = Resources.Load<GameObject>("Effects/JetEngineGo");
        jetCharge = Resources.Load<GameObject>("Effects/JetEngineCharge");
        chargeSound = Tools.GetClip("charge0");
        goSound = Tools.GetClip("blast0");

        X_overrideMovement = false;
        Y_canCancel = true;
        X_cancelable = true;
        B_cancelable = true;

        dropSound = Tools.GetClip("drop0");
        shootSound = Tools.GetClip("shoot0");

        // Raises aerial dash by 1.25, lowers jump to 70%, stretches jump hold by 1/0.7 (about
        // 1.43), and sets float time to 2.
        mStats.aerialDash *= 1.25f;
        mStats.jump *= 0.7f;
        mStats.jumpHold /= 0.7f;
        mStats.floatTime = 2;
    }

    protected override IEnumerator B(Vector2 stick)
    {
        float t = 0.5f;

        float missileThreshold = 0.7f;

        
    	if (fighter.Grounded())
		{
			// With no horizontal input the missile goes the way the fighter faces; flipX means +x.
			if (stick.x == 0)
            {
                if (sr.flipX)
                {
                    stick.x = 1;
                }
                else
                {
                    stick.x = -1;
                }
            }
            // Vertical input is dropped so the missile flies level.
            stick.y = 0;
            Vector2 direction = stick.normalized; 
			Hit h = Hit.CreateHitbox(Resources.Load<GameObject>("Hitboxes/Missile"), fighter, transform.position, 4);
            h.GetComponent<Missile>().direction = direction;
            Tools.PlaySound(dropSound, 0.4f);
            // Waits at most 0.5 s, or less if the hitbox is gone first.
            while (h != null && t > 0)
            {
                t -= Time.deltaTime;
                yield return 1;
            }
		}
		else
		{
			Hit h = Hit.CreateHitbox(Resources.Load<GameObject>("Hitboxes/Bomb"), fighter, transform.position, 4);
            Tools.PlaySound(dropSound, 0.4f);
            while (h != null && t > 0)
            {
                t -= Time.deltaTime;
                yield return 1;
            }
		}



    }

    protected override IEnumerator X(Vector2 stick)
    {

        // Bullet speed is 30; the bullet spawns one unit ahead in the direction it travels.
        Vector2 v = new Vector2(-30, 0);
        if (sr.flipX)
        {
            v = -v;
        }

        Hit h = Hit.CreateHitbox(Resources.Load<GameObject>("Hitboxes/Bullet"), fighter, transform.position + (Vector3)v.normalized + new Vector3(0, 0), 2);
        h.GetComponent<Rigidbody2D>().velocity = v;
        Tools.PlaySound(shootSound, 0.4f);
        float t = 0.02f;
      	
        while (t > 0)
        {
        	yield return 1;
        	t -= Time.deltaTime;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Speed into the surface is the launch velocity projected on the reversed contact normal;
        // e.g. moving at (35,0) into a wall whose normal is (-1,0) gives 35, which is above 30.
        float crashSpeed = Vector2.Dot(-collision.contacts[0].normal.normalized, launchVelocity);
        if (crashSpeed > CRASH_THRESHOLD)
        {
            CRASHED = true;
            CRASH_CONTACT = collision.contacts[0].point;
        }
    }

    protected override IEnumerator Y(Vector2 stick)
    {
        float fullChargeTimer = 0.3f;
        float speed = 35;
        float fullTimer = 0.25f;

        CRASHED = false;
        launchVelocity = Vector2.zero;

        bool no_helpless = false;

        // Up to three boosts; each repeat needs Y still held, multiplies speed by 1.7 and shortens
        // the charge by 0.08 s, giving 35, 59.5 and about 101 units/s with charges of 0.3, 0.22
        // and 0.14 s.
        for (int i = 0; i < 3; i++)
        {


            float chargeTimer = fullChargeTimer;

            // With no stick input, aim toward the facing.
            if (stick == Vector2.zero)
            {
                if (sr.flipX)
                {
                    stick = new Vector2(1, 0);
                }

                else
                {
                    stick = new Vector2(-1, 0);
                }
            }
            Vector2 VELOCITY = stick.normalized * speed;

            GameObject charge = Object.Instantiate(jetCharge);
            charge.transform.parent = sr.transform;
            charge.transform.localPosition = new Vector3(0, 0, 0.1f);
            destroyOnReset.Add(charge);
            Tools.PlaySound(chargeSound, 0.4f);

            // While charging, the fighter is held still and can aim again; letting go of the stick
            // keeps the last direction, and the charge effect sits opposite the aim.
            while (chargeTimer > 0)
            {
                chargeTimer -= Time.deltaTime;
                if (Controls.LStick(player) != Vector2.zero)
                {
                    stick = Controls.LStick(player);
                }
                charge.transform.localPosition = (Vector3)(-stick.normalized * 0.3f) + new Vector3(0, 0, 0.1f);
                fighter.direction = stick;
                rig.velocity = Vector2.zero;
                yield return 1;
            }

            // Crashes during the charge phase are ignored.
            CRASHED = false;

            VELOCITY = stick.normalized * speed;

            Tools.PlaySound(goSound, 0.4f);

            Object.Destroy(charge);

            charge = Object.Instantiate(jetGo);
            charge.transform.parent = sr.transform;
            charge.transform.localPosition = new Vector3(0, 0, 0.1f);
            destroyOnReset.Add(charge);

            float timer = fullTimer;

            Vector2 v = new Vector2(-0.85f, -0.15f);

            float DAMAGE = 10;
            // The dash hitbox moves with the fighter for the boost, deals 65% power and damage,
            // and destroys itself on a hit.
            Hit h = Hit.CreateHitbox(fighter, transform.position, 10);
            h.transform.rotation = transform.rotation;
            h.transform.localScale = Vector3.one * 2;
            h.direction = VELOCITY;
            h.stayTime = timer;
            h.transform.parent = transform;
            h.transform.localPosition = new Vector3(0, 0, 0);
            h.destroyOnHit = true;
            h.destroyObject = true;
            h.power *= 0.65f;
            h.damage *= 0.65f;

            bool breakout = false;
            while (timer > 0 && h != null)
            {
                
                timer -= Time.deltaTime;
                rig.velocity = VELOCITY;
                launchVelocity = VELOCITY;
                // A missing or destroyed hitbox means it struck something, which ends the dash.
                if (h == null || h.gameObject == null || h.destroyed)
                {
                    breakout = true;
                    break;
                }
                yield return 1;
                // Checked after the yield, so a collision reported during the frame is seen before
                // the next boost step.
                if (CRASHED)
                {
                    breakout = true;
                    break;
                }
            }

            Object.Destroy(charge);

            // On a crash the fighter stops and an explosion spawns at the contact point; after a
            // hit it bounces back at a fifth of the speed with a 0.3 s lockout and is not made
            // helpless.
            if (breakout || CRASHED)
            {
                if (CRASHED)
    			{
    				rig.velocity = Vector2.zero;
    				GameObject g = Tools.Create("Hitboxes/CrashExplosion");
    				g.transform.position = CRASH_CONTACT;
    			}

    			else
    			{
    				rig.velocity = -VELOCITY * 0.2f;
    				no_helpless = true;
    				fighter.lockoutTimer = 0.3f;
    			}
                break;
            }

            else if (!Controls.ButtonHold("Y", fighter.player))
            {
                break;
            }

            else
            {
                rig.velocity = Vector2.zero;
                speed *= 1.7f;
                fullChargeTimer -= 0.08f;
            }
        }

        // Every ending except the hit bounce, including a crash, letting go of Y or using all
        // three boosts, leaves the fighter helpless.
        if (!no_helpless)
        {
            fighter.MakeHelpless();
        }


        yield break;
    }
}
