/*
 * Runs one player-controlled platform fighter as a state machine over State, moving a Rigidbody2D
 * from stick and button input. Update returns early on pause or death, drains or refills the
 * shield, and then takes one of two branches: a hit-lockout branch, or a normal branch that sets
 * gravity per state, dispatches through MoveUpdate and steps the current ability coroutine once
 * per frame. Hit turns incoming hits into damage, launch velocity and lockout time. The collision
 * callbacks decide landings and flailing bounces. LateUpdate runs after the frame's movement and
 * picks the physics layer from velocity and input.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(PlayerInputs))]
public class Fighter : MonoBehaviour, CanHit
{
    /// <summary>
    /// Shared list that each Fighter adds itself to in Start.
    /// </summary>
    public static List<Fighter> ALL_FIGHTERS;

    private MoveSet moveSet;
    /// <summary>
    /// Player number. FighterSprite reads colors[player - 1], so numbering starts at 1; the
    /// Controls calls and FFF.tags take it as is.
    /// </summary>
    public int player = 1;
    public Color myColor = Color.cyan;

    public enum State
    {
        Grounded,
        Aerial,
        Flailing,
        Helpless,
        Dead,
        Respawn,
        Prematch,
        LedgeGrab,
        Down,
    }
    /// <summary>
    /// FirstSpawn also sets Prematch, and PrematchUpdate leaves it once FFF.PREMATCH is false.
    /// </summary>
    public State currentState = State.Prematch;

    /// <summary>
    /// Accumulated damage. Hit multiplies knockback by damage / 100 and raises the launch speed cap
    /// with it; Die and Reset zero it.
    /// </summary>
    public float damage = 0;

    public Ledge grabbed;

    /// <summary>
    /// Shield meter, normally 0 to 1. It drains while shielding, refills at 1.5 times the drain
    /// rate otherwise, and drops below 0 after ShieldBreak.
    /// </summary>
    public float shieldAmount = 1f;

    /// <summary>
    /// Seconds of hitstun set by Hit. While it is positive, MoveUpdate is skipped and only
    /// abilities flagged canWhileLockedout keep running.
    /// </summary>
    public float lockoutTimer;
    public bool shielding = false;

    /// <summary>
    /// Last horizontal control value, median + quantized stick. Right() and FighterSprite's flip
    /// read its sign.
    /// </summary>
    public Vector2 direction = new Vector2(-1, 0);
    /// <summary>
    /// Offset from the transform to the bottom edge of the collider, set in Awake. Ass() returns it
    /// in world space, and the landing and jump effects spawn there.
    /// </summary>
    Vector2 ass = Vector2.zero;
    public Vector2 shove = new Vector2();

    /// <summary>
    /// Seconds spent in the current lockout; it resets to 0 whenever lockoutTimer runs out.
    /// </summary>
    float time_locked_out = 0;

    Collider2D col;

    /// <summary>
    /// True while one air jump is available. Ground, Down and ledge updates refill it; TryJump
    /// spends it only when jumping from other states.
    /// </summary>
    bool midairJumpRemaining = true;

    MoveStats stats = new MoveStats();

    /// <summary>
    /// While positive, LateUpdate puts the fighter on the NoclipStageFighter layer. TryJump sets
    /// 0.1 s when jumping off a ledge.
    /// </summary>
    float noclip_stage_timer = 0;
    /// <summary>
    /// Ground contact flag. Land and TryJump set it; PhysicsStateUpdate, Hit and Reset clear it.
    /// </summary>
    bool GROUND_BELOW = false;

    /// <summary>
    /// Seconds during which holding A keeps the upward jump speed, which gives variable jump
    /// height. Each jump reloads it from stats.jumpHold.
    /// </summary>
    float jumpHoldRemaining = 0;

    /// <summary>
    /// Seconds of hover left, reloaded from stats.floatTime on each jump. preFloat stays true while
    /// rising, so the hover only begins once vertical speed drops below 0.05; after that it
    /// continues whatever the velocity.
    /// </summary>
    float floatRemaining = 0;
    bool preFloat = true;

    /// <summary>
    /// Respawn free-flight time; Spawn sets 4 seconds.
    /// </summary>
    float spawnTimer = 0;

    /// <summary>
    /// Horizontal speed carried from the ground into the air. GroundUpdate stores the run speed,
    /// and AerialUpdate centres air control on it. Example: running at dash 13 and jumping with no
    /// stick input keeps a target of 13.
    /// </summary>
    float lastGroundVelocity = 0;

    public Vector2 Ass()
    {
        return (Vector2)transform.position + ass;
    }

    public MoveStats GetMoveStats()
    {
        return stats;
    }

    SpriteRenderer sr;
    public SpriteRenderer Sprite()
    {
        return sr;
    }

    Rigidbody2D rig;

    /// <summary>
    /// Hit caps launch speed at MAX_LAUNCH_VELOCITY plus MAX_LAUNCH_VELOCITY_ADDITION per 100
    /// damage, e.g. 50 + 20 * 0.5 = 60 at 50 damage.
    /// </summary>
    public static readonly float MAX_LAUNCH_VELOCITY = 50, MAX_LAUNCH_VELOCITY_ADDITION = 20;
    public Rigidbody2D Rig()
    {
        return rig;
    }

    /// <summary>
    /// The running ability, an enumerator that Update steps by hand with MoveNext once per frame;
    /// null means no ability. The three flags below are captured from SetAbilityRtn.
    /// </summary>
    System.Collections.IEnumerator currentAbility;
    bool ability_overrideMovement = false;

    bool ability_canWhileLockedOut;
    bool ability_cancelable;

    private void Awake()
    {
        ALL_FIGHTERS = new List<Fighter>();
        rig = GetComponent<Rigidbody2D>();
        sr = GetComponentInChildren<SpriteRenderer>();
        // The collider offset minus half its bounds size gives the lower-left corner; zeroing x
        // keeps only the height of the bottom edge. Example: offset (0, 0.5) and size (1, 2) give
        // (-0.5, -0.5), then (0, -0.5).
        ass = GetComponent<Collider2D>().offset - (Vector2)GetComponent<Collider2D>().bounds.size / 2f;
        ass.x = 0;
        col = GetComponent<Collider2D>();
        moveSet = GetComponent<MoveSet>();
    }

    void Start()
    {
        ALL_FIGHTERS.Add(this);
		FirstSpawn();
        

        // Attaches a Shover prefab instance as a child at the fighter's origin.
        var shover = Instantiate(Resources.Load<GameObject>("Shover"));
        shover.transform.parent = transform;
        shover.transform.localPosition = Vector3.zero;

        // The name tag is only created when this player's tag string is non-empty.
        if (FFF.tags[player].Length > 0)
        {
            Tools.Create("FighterTag").GetComponent<FighterTag>().parent = this;
        }
    }

    /// <summary>
    /// Returns the fighter to neutral by clearing the ground flag, damage, lockout, velocity and
    /// carried momentum. Any running ability is cancelled through MoveSet.CancelMove before the
    /// enumerator is dropped. currentState is left alone; Spawn and FirstSpawn set it afterwards.
    /// </summary>
    public void Reset()
    {
        GROUND_BELOW = false;
        damage = 0;
        GetComponent<MoveSet>().Reset();
        lockoutTimer = 0;
        rig.velocity = Vector2.zero;
        if (currentAbility != null)
        {
            GetComponent<MoveSet>().CancelMove();
            currentAbility = null;
            ability_overrideMovement = false;
        }
        lastGroundVelocity = 0;
    }

    /// <summary>
    /// Respawn lasts 4 seconds, or less if an ability starts. During it gravity is zero, the stick
    /// steers freely and Hit ignores the fighter.
    /// </summary>
    public void Spawn()
    {
        Reset();
        currentState = State.Respawn;
        spawnTimer = 4;
    }

    public void FirstSpawn()
    {
        Reset();
        currentState = State.Prematch;
    }

    public bool Dead()
    {
        return currentState == State.Dead;
    }

    public float timeDead = 0;



    /// <summary>
    /// Accepts an ability only when the fighter is not helpless, not shielding, has no ability
    /// running, and is not locked out unless canWhileLockedout is set, so at most one ability runs
    /// at a time. A false return tells the caller the move did not start. overrideMovement suspends
    /// MoveUpdate and gravity while the ability runs; cancelable allows TryCancel.
    /// </summary>
    public bool SetAbilityRtn(System.Collections.IEnumerator ability, bool overrideMovement = false, bool cancelable = false, bool canWhileLockedout = false)
    {
        if (Helpless() || ((lockoutTimer > 0 && !canWhileLockedout) || shielding))
        {
            return false;
        }

        if (currentAbility != null)
        {
            return false;
        }

        currentAbility = ability;
        ability_overrideMovement = overrideMovement;
        ability_cancelable = cancelable;
        ability_canWhileLockedOut = canWhileLockedout;
        return true;
    }

    /// <summary>
    /// Ends the current ability early only if it was registered as cancelable, and never while
    /// helpless or locked out.
    /// </summary>
    public bool TryCancel()
    {
        if (Helpless() || lockoutTimer > 0)
        {
            return false;
        }
        if (ability_cancelable && currentAbility != null)
        {
            GetComponent<MoveSet>().CancelMove();
            currentAbility = null;
            return true;
        }
        return false;
    }

    public System.Collections.IEnumerator GetCurrentAbility()
    {
        return currentAbility;
    }

    /// <summary>
    /// Lets a running ability switch movement override on or off partway through.
    /// </summary>
    public void BeginOverridingMovement(bool b)
    {
        ability_overrideMovement = b;
    }

    void Update()
    {
        if (FFF.PAUSE)
        {
            return;
        }

        // Dead fighters skip the whole update; Die also deactivates the GameObject.
        if (currentState == State.Dead)
        {
            return;
        }

        // The shield only exists on the ground, so it drops when the fighter leaves Grounded.
        if (shielding && currentState != State.Grounded)
        {
            shielding = false;
        }

        if (shielding)
        {
            // With the default shieldDrain of 0.25, a full shield lasts 4 s when held, and
            // refilling from 0 takes about 2.7 s at 0.375 per second.
            shieldAmount -= Time.deltaTime * stats.shieldDrain;
            if (shieldAmount < 0)
            {
                shieldAmount = 0;
                ShieldBreak();
            }
        }
        else
        {
            shieldAmount += Time.deltaTime * stats.shieldDrain * 1.5f;
            if (shieldAmount > 1)
            {
                shieldAmount = 1;
            }
        }

        // LB forces Flailing from any state.
        if (Controls.ButtonDown("LB", player))
        {
            currentState = State.Flailing;
        }

        // Runs before the lockout logic so the ground flag reflects this frame's vertical speed.
        PhysicsStateUpdate();

		lockoutTimer -= Time.deltaTime;
		if (lockoutTimer <= 0)
		{
			time_locked_out = 0;
		}
		else
		{
			time_locked_out += Time.deltaTime;
		}
		// On the ground, remaining hitstun is cut to at most half a second.
		if (GROUND_BELOW && lockoutTimer > 0.5f)
		{
			lockoutTimer = 0.5f;
		}
		if (lockoutTimer > 0)
		{
			// Abilities not flagged canWhileLockedout are dropped here without CancelMove; flagged
			// ones keep stepping.
			if (!ability_canWhileLockedOut)
			{
				currentAbility = null;
			}
			else if (currentAbility != null)
			{
				if (!currentAbility.MoveNext())
				{
					currentAbility = null;
					ability_overrideMovement = false;
					if (currentState != State.Helpless && currentState != State.Flailing)
					{
						if (GROUND_BELOW)
						{
							currentState = State.Grounded;
						}
						else
						{
							currentState = State.Aerial;
						}
					}
				}
			}
			// Hitstun physics: lighter gravity, air drift at a quarter of aerialDash, and release
			// of any ledge grab.
			rig.gravityScale = 0.45f;
			Control_MoveHorizontal(stats.aerialDash * 0.25f, 20f);
			if (currentState == State.LedgeGrab)
			{
				grabbed = null;
				currentState = State.Aerial;
			}
		}
		else
		{
			lockoutTimer = 0;
			rig.isKinematic = false;
			// Gravity is reassigned every frame before MoveUpdate, so changes made by fast fall or
			// floating last only one frame and never stack.
			switch (currentState)
			{
				case State.LedgeGrab:
					rig.gravityScale = 0;
					rig.isKinematic = true;
					break;
				case State.Flailing:
					rig.gravityScale = 0.35f;
					break;
				case State.Helpless:
					rig.gravityScale = 0.7f;
					break;
				case State.Prematch:
					rig.gravityScale = 1f;
					break;
				case State.Respawn:
					rig.gravityScale = 0;
					break;
				default:
					rig.gravityScale = 1;
					break;
			}
			// An ability that overrides movement takes full control of motion: per-state input is
			// skipped and gravity is zeroed.
			if (currentAbility == null || !ability_overrideMovement)
			{
				MoveUpdate();
			}
			else
			{
				rig.gravityScale = 0;
			}
			if (currentAbility != null)
			{
                Debug.Log("S");
				// When the coroutine finishes, the fighter returns to Grounded or Aerial by the
				// ground flag. Helpless and Flailing persist, so a move can end in helplessness.
				if (!currentAbility.MoveNext())
				{
					currentAbility = null;
					ability_overrideMovement = false;
					if (currentState != State.Helpless && currentState != State.Flailing)
					{
                        if (GROUND_BELOW)
                        {
                            currentState = State.Grounded;
                        }
                        else
                        {
						    currentState = State.Aerial;
                        }
					}
				}
			}
		}
    }
    void LateUpdate()
    {
        if(FFF.PAUSE)
        {
            return;
        }
        if (noclip_stage_timer > 0)
        {
            noclip_stage_timer -= Time.deltaTime;
            gameObject.layer = LayerMask.NameToLayer("NoclipStageFighter");
        }
        else
        {
            // The fighter uses PassThroughFighter when rising, or when holding A or pushing the
            // stick below -0.8 with no ability running; otherwise it uses the normal Fighter
            // layer.
            if (rig.velocity.y > 0.05f || (currentAbility == null && (Controls.ButtonHold("A", player) || Controls.LStick(player).y < -0.8f)))
            {
                gameObject.layer = LayerMask.NameToLayer("PassThroughFighter");
            }
            else
            {
                gameObject.layer = LayerMask.NameToLayer("Fighter");
            }
        }
    }

    void PhysicsStateUpdate()
    {
        // Any vertical speed above 0.05 means the fighter is no longer resting. Only Touch detects
        // a landing again.
        if(Mathf.Abs(rig.velocity.y) > 0.05f)
        {
            GROUND_BELOW = false;
        }
    }

    /// <summary>
    /// Runs the per-state input handler. Dead has no case here.
    /// </summary>
    void MoveUpdate()
    {
        switch (currentState)
        {
            case State.LedgeGrab:
                LedgeGrabUpdate();
                break;
            case State.Respawn:
                RespawnUpdate();
                break;
            case State.Flailing:
                FlailingUpdate();
                break;
            case State.Helpless:
                HelplessUpdate();
                break;
            case State.Grounded:
                GroundUpdate();
                break;
            case State.Down:
                DownUpdate();
                break;
            case State.Aerial:
                AerialUpdate();
                break;
            case State.Prematch:
                PrematchUpdate();
                break;
        }
    }

    void RespawnUpdate()
    {
        // Steers at up to 15 units per second on both axes with acceleration 50.
        Control_MoveHorizontal(15, 50);
        Control_MoveVertical(15, 50);
        spawnTimer -= Time.deltaTime;
        if (spawnTimer <= 0 || currentAbility != null)
        {
            spawnTimer = 0;
            currentState = State.Aerial;
        }
    }

    void FlailingUpdate()
    {
        // Flailing only ends on ground contact with vertical speed under 20. Jumping is still
        // allowed, subject to TryJump.
        if (GROUND_BELOW)
        {
            if (Mathf.Abs(rig.velocity.y) < 20)
            {
                currentState = State.Grounded;
            }
        }

        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }

        Control_MoveHorizontal(stats.aerialDash * 0.85f, 30);
    }
    void HelplessUpdate()
    {
        if (GROUND_BELOW)
        {
            currentState = State.Grounded;
        }
        // Helpless has no jump, and SetAbilityRtn refuses abilities; only weak drift at 0.3 of
        // aerialDash remains until landing.
        Control_MoveHorizontal(stats.aerialDash * 0.3f, 50);
    }
    void LedgeGrabUpdate()
    {
        if (grabbed == null)
        {
            currentState = State.Aerial;
        }
        // Pins the fighter to the ledge each frame. Jumping off also clears carried momentum.
        rig.velocity = Vector2.zero;
        transform.position = grabbed.transform.position;

        midairJumpRemaining = true;

        if (Controls.ButtonDown("A", player))
        {
            lastGroundVelocity = 0;
            TryJump();
        }
    }
    void GroundUpdate()
    {
        if (!GROUND_BELOW)
        {
            currentState = State.Aerial;
        }

        midairJumpRemaining = true;

        // RB raises the shield only when the MoveSet is not claiming RB and the meter is above 0.
        // After ShieldBreak the meter starts at -0.35, so with drain 0.25 it needs about 0.93 s of
        // refill before shielding works again.
        if (!moveSet.rb_override && Controls.ButtonDown("RB", player) && shieldAmount > 0)
        {
            shielding = true;
            return;
        }
        else
        {
            if (shielding)
            {
                if (!Controls.ButtonHold("RB", player))
                {
                    shielding = false;
                }
                else
                {
                    // While the shield is held, running and jumping are skipped for the frame.
                    return;
                }
            }
            shielding = false;
            Control_MoveHorizontal(stats.dash);
            // Stores the run speed that AerialUpdate carries into the air.
            lastGroundVelocity = rig.velocity.x;
        }

        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }
    }
    /// <summary>
    /// Down allows no movement; only a jump leaves it. Grounded() counts Down as grounded.
    /// </summary>
    void DownUpdate()
    {
        midairJumpRemaining = true;
        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }
    }
    void AerialUpdate()
    {
        if (GROUND_BELOW)
        {
            currentState = State.Grounded;
        }
        if (Controls.ButtonDown("A", player))
        {
            TryJump();
        }

        // The air target is lastGroundVelocity + stick * aerialDash with acceleration 30, so
        // running momentum persists. Full stick after a 13-speed run aims for 30.
        Control_MoveHorizontal(stats.aerialDash, 30, lastGroundVelocity);

        if (Controls.ButtonHold("A", player))
        {
            // Holding A during jumpHoldRemaining keeps the vertical speed at stats.jump.
            if (jumpHoldRemaining > 0)
            {
                preFloat = true;
                jumpHoldRemaining -= Time.deltaTime;
                SetYV(stats.jump);
            }
            else if (floatRemaining > 0)
            {
                // Hover: drops carried momentum, drains floatRemaining and holds height, or moves
                // vertically by stick when float_upDown is non-zero. Gravity is zeroed only for
                // this frame.
                if (rig.velocity.y < 0.05f || !preFloat)
                {
                    preFloat = false;
                    lastGroundVelocity = 0;
                    Control_MoveHorizontal(stats.aerialDash, 50, lastGroundVelocity);
                    floatRemaining -= Time.deltaTime;
                    if (stats.float_upDown == 0)
                    {
                        SetYV(0);
                    }
                    else
                    {
                        Control_MoveVertical(stats.float_upDown, 50);
                    }
                    rig.gravityScale = 0;
                }
            }
        }
        else
        {
            // Releasing A ends the jump boost until the next jump; this frame it also applies fast
            // fall.
            jumpHoldRemaining = 0;
            Control_MoveFastFall();
        }
    }

    void PrematchUpdate()
    {
        if(!FFF.PREMATCH)
        {
            currentState = State.Grounded;
        }
    }

    void TryJump()
    {
        // Jumps are allowed from the ground, from a ledge, or while the air jump is unspent. Each
        // jump reloads the hold and float timers.
        if (currentState == State.Grounded || midairJumpRemaining || currentState == State.LedgeGrab)
        {
            jumpHoldRemaining = stats.jumpHold;
            floatRemaining = stats.floatTime;
            SetYV(stats.jump);
            preFloat = true;
            grabbed = null;
            GROUND_BELOW = false;

            if (currentState != State.Grounded && currentState != State.LedgeGrab)
            {
                // An air jump reshapes carried momentum toward 0.3 of the stick's air speed and
                // spends the air jump. Example: full stick with aerialDash 17 targets 5.1, clamped
                // to ±17.
                float targetVelocity = Controls.LStick(player).x * stats.aerialDash * 0.3f;
                lastGroundVelocity = Mathf.Clamp(Tools.FloatMoveToward(lastGroundVelocity, targetVelocity, stats.aerialDash), -stats.aerialDash, stats.aerialDash);
                SetXV(lastGroundVelocity);
                midairJumpRemaining = false;
            }

            if (currentState == State.LedgeGrab)
            {
                noclip_stage_timer = 0.1f;
            }

            currentState = State.Aerial;
            GROUND_BELOW = true;

            GameObject land = Tools.Create("Effects/Land");
            land.transform.position = transform.position + (Vector3)ass;
        }
    }
    Vector2 AverageNormal(Collision2D col)
    {
        // Returns the mean of the collision's contact normals.
        Vector2 retVal = Vector3.zero;
        int count = 0;
        for (int i = 0; i < col.contacts.Length; i++)
        {
            retVal += col.contacts[i].normal;
            count++;
        }
        retVal /= count;
        return retVal;
    }

    public bool TryGrab(Ledge l)
    {
        // A grab needs an empty hand, Aerial or Helpless state, no running ability and no lockout.
        // Grabbing from Helpless leaves helplessness behind.
        if (grabbed == null)
        {
            if (currentState == State.Aerial || currentState == State.Helpless)
            {
                if (currentAbility == null && lockoutTimer <= 0)
                {
                    grabbed = l;
                    currentState = State.LedgeGrab;
                    rig.MovePosition(l.transform.position);

                    Tools.PlaySound("grab0", 0.4f);
                    Tools.Create("Effects/Grab").transform.position = l.transform.position;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Cancels any move, zeroes damage, deactivates the object and reports the death through
    /// FFF.Death.
    /// </summary>
    public void Die()
    {
        timeDead = 0;
        if (currentAbility != null)
        {
            GetComponent<MoveSet>().CancelMove();
        }
        damage = 0;
        gameObject.SetActive(false);
        currentState = State.Dead;

        FFF.Death(this);
    }

    public void Control_MoveHorizontal(float max, float acc = -1, float median = 0)
    {
        // Quantizes stick magnitude to 0, 0.5 or 1 by ceil(|x| * 2) / 2; for example 0.3 becomes
        // 0.5 and 0.7 becomes 1. The target is median + xV * max. A negative acc sets it at once;
        // otherwise Tools.FloatMoveToward is called with a step of acc * deltaTime.
        float xV = Mathf.Abs(Controls.LStick(player).x);

        xV = Mathf.Ceil(xV * 2);
        xV /= 2;

        if (Controls.LStick(player).x < 0)
        {
            xV = -xV;
        }

        direction = new Vector2(median + xV, 0);
        if (acc < 0)
        {
            SetXV(median + xV * max);
        }
        else
        {
            SetXV(Tools.FloatMoveToward(rig.velocity.x, median + xV * max, acc * Time.deltaTime));
        }
    }
    public void Control_MoveVertical(float max, float acc = -1)
    {
        // Same half-step quantization and acc handling as the horizontal version.
        float yV = Mathf.Abs(Controls.LStick(player).y);
        yV = Mathf.Ceil(yV * 2);
        yV /= 2;
        if (Controls.LStick(player).y < 0)
        {
            yV = -yV;
        }
        if (acc < 0)
        {
            SetYV(yV * max);
        }
        else
        {
            SetYV(Tools.FloatMoveToward(rig.velocity.y, yV * max, acc * Time.deltaTime));
        }
    }
    public void Control_MoveFastFall()
    {
        // Adds up to twice the current gravity scale, in proportion to how far the stick is pushed
        // down; full down turns a scale of 1 into 3.
        float gravity = rig.gravityScale;
        float down = Controls.LStick(player).y;
        if (down < 0)
        {
            down = -down;
            down = Mathf.Clamp(down, 0, 1);
            rig.gravityScale = rig.gravityScale + gravity * down * 2;
        }
    }

    public bool Hit(Hit h)
    {
        // Respawning fighters ignore hits and return false. Shielded hits still return true.
        if(currentState == State.Respawn)
        {
            return false;
        }

        if (shielding && shieldAmount > 0)
        {
            // A shielded hit costs the meter h.damage / shieldHealth, e.g. 10 / 25 = 0.4, and
            // causes no damage, knockback or lockout.
            shieldAmount -= h.damage / stats.shieldHealth;
            if (shieldAmount <= 0)
            {
                shielding = false;
            }
            Vector3 shieldHitPos = ((Vector2)transform.position + (Vector2)h.transform.position) / 2f;
            shieldHitPos.z = transform.position.z - 0.1f;
            Instantiate(Resources.Load<GameObject>("Effects/SmallHit"), shieldHitPos, Quaternion.identity);
            Instantiate(Resources.Load<GameObject>("Effects/SmallHit"), transform.position + new Vector3(0f, 0f, -0.2f), Quaternion.identity);
            MainCameraPivot.shake = h.damage * 0.0012f + 0.1f;
            Tools.PlaySound("shield0", 0.4f);
            return true;
        }

        float impactPower_BasePower = h.power;
        float impactPower = impactPower_BasePower;

        // Knockback scales with damage taken before this hit: power 10, basePowerMult 1 and 50
        // damage give impactPower 15. The hit's own damage is added afterwards.
        impactPower *= h.basePowerMult + damage / 100f;

        damage += h.damage;

        Tools.PlaySound("hit" + UnityEngine.Random.Range(1, 4), 0.4f);

        // radialPortion blends h.direction with the direction away from the hitbox: 0 uses
        // h.direction only, and 1 pushes straight away from the hit.
        Vector2 launchDirection = h.direction.normalized * (1 - h.radialPortion) + ((Vector2)(transform.position - h.transform.position)).normalized * h.radialPortion;

        if(GROUND_BELOW)
        {
            // Lifts a grounded fighter slightly, more for stronger hits.
            rig.MovePosition(rig.position + new Vector2(0, 0.04f + impactPower * 0.003f));
        }

        // impactPower 15 gives speed 82.5. The cap then trims it, e.g. to 50 + 20 * 0.6 = 62 at 60
        // damage.
        rig.velocity = launchDirection * impactPower * 5.5f;

        float max = MAX_LAUNCH_VELOCITY + MAX_LAUNCH_VELOCITY_ADDITION * (damage / 100f);
        if (rig.velocity.magnitude > max)
        {
            rig.velocity = rig.velocity.normalized * max;
        }

        // Lockout is 0.14 s per unit of impactPower, capped at 2 s; impactPower 15 gives 2.1,
        // which becomes 2.
        lockoutTimer = impactPower * 1.4f / 10f;
        lockoutTimer = Mathf.Min(lockoutTimer, 2f);

        MainCameraPivot.shake = damage * 0.002f + impactPower * 0.03f;

        FFF.ScreenFreeze(0.15f * impactPower * 0.1f);

        if (impactPower > 5)
        {
            var effect = Tools.Create("Effects/GreatImpact");
            effect.transform.position = (transform.position + h.transform.position) / 2f;
            effect.transform.up = launchDirection;
            effect.transform.localScale *= impactPower / 10;
        }

        Vector3 hitPos = ((Vector2)transform.position + (Vector2)h.transform.position) / 2f;
        hitPos.z = transform.position.z - 0.1f;
        Instantiate(Resources.Load<GameObject>("Effects/MediumHit"), hitPos, Quaternion.identity);
        if (currentState == State.Helpless)
        {
            currentState = State.Aerial;
        }
        // Hitstun over 0.5 s sends the fighter into Flailing, shorter hitstun into Aerial; both
        // clear the ground flag.
        if (lockoutTimer > 0.5f)
        {
            currentState = State.Flailing;
            GROUND_BELOW = false;
        }
        else if (lockoutTimer > 0)
        {
            currentState = State.Aerial;
            GROUND_BELOW = false;
        }

		return true;
	}

    void ShieldBreak()
    {
        // The negative meter delays shielding until it refills past 0.
        shieldAmount = -0.35f;
        shielding = false;
    }

    void SetXV(float xv)
    {
        rig.velocity = new Vector2(xv, rig.velocity.y);
    }
    void SetYV(float yv)
    {
        rig.velocity = new Vector2(rig.velocity.x, yv);
    }

    public bool Right()
    {
        return direction.x > 0;
    }

    public bool Grounded()
    {
        return currentState == State.Grounded || currentState == State.Down;
    }

    public bool TouchingGround()
    {
        return GROUND_BELOW;
    }

    public void MakeHelpless()
    {
        if(!GROUND_BELOW)
        {
            currentState = State.Helpless;
        }
    }
    public bool Helpless()
    {
        return currentState == State.Helpless;
    }
    public bool Flailing()
    {
        return currentState == State.Flailing;
    }

    void Touch(Collision2D col, bool firstHit)
    {
        // A first contact while Flailing with vertical speed under 1 causes a bounce or knockdown
        // instead of a normal landing.
        if (firstHit)
        {
            if (Flailing())
            {
                if(Mathf.Abs(rig.velocity.y) < 1)
                {
                    Vector2 normal = AverageNormal(col);
                    MainCameraPivot.shake = 0.8f;
                    Tools.Create("Effects/SmallHit").transform.position = transform.position;
                    // A mostly upward normal (floor) with horizontal relative speed under 15 puts
                    // the fighter in Down and pops it upward at 10.
                    if (normal.y > 0.6f)
                    {
                        if (Mathf.Abs(col.relativeVelocity.x) < 15)
                        {
                            currentState = State.Down;
                            rig.velocity = Vector2.up * 10;
                            MainCameraPivot.shake = 1f;
                            return;
                        }

                    }
                    // Otherwise velocity is rebuilt from col.otherRigidbody's velocity, minus the
                    // tangential relative velocity, plus a fraction of the normal part: 0.5 on
                    // floors and 0.75 elsewhere.
                    Vector2 normal_portion = Tools.Project(col.relativeVelocity, normal.normalized);
                    Vector2 tangent_portion = col.relativeVelocity - normal_portion;

                    if (normal.y > 0.6f)
                    {
                        rig.velocity = col.otherRigidbody.velocity - tangent_portion + (normal_portion * 0.5f);
                    }
                    else
                    {
                        rig.velocity = col.otherRigidbody.velocity - tangent_portion + (normal_portion * 0.75f);
                    }
                    return;
                }
            }
        }

        // A landing needs vertical speed within 0.05 and any contact point below the transform.
        // The GROUND_BELOW check makes Land run once per touchdown.
        if (Mathf.Abs(rig.velocity.y) > 0.05f)
        {
            return;
        }

        for (int i = 0; i < col.contacts.Length; i++)
        {
            var contact = col.contacts[i];
            if (contact.point.y < transform.position.y)
            {
                if(!GROUND_BELOW)
                {
                    Land();
                }
                return;
            }
        }
    }

    void Land()
    {
        GROUND_BELOW = true;

        GameObject land = Tools.Create("Effects/Land");
        land.transform.position = transform.position + (Vector3)ass;
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        Touch(col, true);
    }
    void OnCollisionStay2D(Collision2D col)
    {
        Touch(col, false);
    }

    public void RemoveHelpless()
    {
        if(currentState == State.Helpless) 
        {
            currentState = State.Aerial;
        }
    }
}

/// <summary>
/// Per-fighter tuning values, serializable so they can be edited in the inspector.
/// </summary>
[Serializable]
public class MoveStats
{
    public float floatTime = 0;
    public float float_upDown = 0;
    public float dash = 13;
    public float aerialDash = 17;
    public float shieldDrain = 0.25f;
    public float shieldHealth = 25;
    public float jump = 20;
    public float jumpHold = 0.12f;

    public float maxFallSpeed = 20, fastFallSpeed = 30;
}
