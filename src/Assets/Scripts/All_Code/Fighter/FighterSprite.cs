/*
 * Animates a fighter's sprite from the Fighter on the root object. It spins the sprite during
 * lockout and flailing, wobbles it on ledges, flips it for facing and for Down, and flickers it
 * while Helpless. Awake attaches a Fighter Status prefab, and Start builds a player-coloured drop
 * shadow. Each LateUpdate copies the sprite and flips onto the shadow after rotation and flicker
 * have run.
 */
using UnityEngine;

public class FighterSprite : MonoBehaviour
{
    SpriteRenderer sr;

    Fighter fighter;

    public string currentAnim = string.Empty;

    SpriteRenderer shadow;

    void Awake()
    {
        fighter = transform.root.GetComponent<Fighter>();
        sr = GetComponent<SpriteRenderer>();

        var status = Instantiate(Resources.Load<GameObject>("Fighter Status"));
        status.transform.parent = transform;
        status.transform.localPosition = Vector3.zero;
    }

    void Start()
    {
        shadow = new GameObject("Shadow").AddComponent<SpriteRenderer>();
        shadow.transform.parent = transform;
        // Offsets the shadow 1/16 unit right and down and slightly behind the sprite.
        shadow.transform.localPosition = new Vector3(0.0625f, -0.0625f, 0.05f);
        shadow.color = CharacterColors.inst.colors[fighter.player-1];
    }

    private float flailRotate = 0;
    void LateUpdate()
    {
        RotationUpdate();
        FlickerUpdate();

        sr.flipY = fighter.currentState == Fighter.State.Down;

        if(sr.color.a < 1 || !sr.enabled)
        {
            shadow.enabled = false;
        } 
        else
        {
            shadow.enabled = true;
            shadow.sprite = sr.sprite;
            shadow.flipX = sr.flipX;
            shadow.flipY = sr.flipY;
        }
    }

    private void FlickerUpdate()
    {
        var currentColor = Color.white;
        if (fighter.Helpless())
        {
            // sin + 1 swings the brightness between 0 and 2 at 40 rad/s, using real time so
            // Time.timeScale does not affect it.
            float flash = Mathf.Sin(Time.realtimeSinceStartup * 40) + 1;
            currentColor = new Color(flash, flash, flash, 1);
        }
        sr.color = currentColor;
    }

    void RotationUpdate()
    {
        if (fighter.lockoutTimer > 0)
        {
            flailRotate += Time.deltaTime;
            // At normal frame rates deltaTime * 1000 exceeds 1, and Vector3.Lerp clamps t, so the
            // angle effectively snaps to lockout² * 1000 - flailRotate * 1000 degrees.
            transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles,
                new Vector3(0, 0, Mathf.Pow(fighter.lockoutTimer, 2) * 1000 - flailRotate * 1000),
                Time.deltaTime * 1000);
        }
        else if (fighter.Flailing())
        {
            flailRotate += Time.deltaTime;
            transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles,
                new Vector3(0, 0, 0f - flailRotate * 1000),
                Time.deltaTime * 1000);
        }
        else
        {
            flailRotate = 0;
            if (fighter.currentState == Fighter.State.LedgeGrab)
            {
                transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles,
                    new Vector3(0, 0, Mathf.Sin(Time.realtimeSinceStartup * 20) * 15),
                    Time.deltaTime * 1000);
            }
            if (fighter.direction.x > 0)
            {
                sr.flipX = true;
            }
            else if (fighter.direction.x < 0)
            {
                sr.flipX = false;
            }

            if (sr.flipX)
            {
                transform.right = fighter.direction;
            }
            else
            {
                transform.right = -fighter.direction;
            }
        }
    }
}
