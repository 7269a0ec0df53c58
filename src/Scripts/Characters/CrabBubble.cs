/*
 * A pooled bubble projectile: GetBubble reuses a bubble from the static available list or creates
 * a new one, and each bubble rises with a sine sway plus a decaying velocity until its timer ends.
 * It then shows its pop sprite for 0.05 s, puts itself back in the pool and deactivates. OnEnable
 * and OnDisable reset scale and Hit state so a reused bubble starts fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrabBubble : MonoBehaviour
{
    static List<CrabBubble> available = new List<CrabBubble>();

    public LayerMask poptest;


    private SpriteRenderer sr;
    public Sprite[] bubbles;
    public Sprite[] pops;

    private int i;

    public Vector2 velocity = Vector2.zero;

    private float timer = 5;
    private bool popped;
    private float d;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        // i picks the bubble sprite and later indexes pops, so pops needs at least as many entries
        // as bubbles.
        i = Random.Range(0, bubbles.Length);
        sr.sprite = bubbles[i];
        popped = false;
        // Random phase so the bubbles sway out of step with each other.
        d = Random.Range(0f, 100f);

        timer = 6;
        transform.localScale = Vector3.one;
        popped = false;
        GetComponent<Hit>().ResetTimer();
        GetComponent<Hit>().ResetHits();
    }

    void OnDisable()
    {
        transform.localScale = Vector3.one;
        popped = false;
        GetComponent<Hit>().ResetTimer();
        GetComponent<Hit>().ResetHits();
    }

    void Update()
    {

        if (popped)
        {
            return;
        }

        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            StartCoroutine(Pop());
            // Setting popped stops Update while Pop runs.
            popped = true;
            return;
        }

        transform.position += new Vector3(
            Mathf.Sin(Time.timeSinceLevelLoad * 6 + d) * 0.3f,
            1,
            0) * Time.deltaTime;

        transform.position += (Vector3)velocity * Time.deltaTime;
        // Velocity loses 2 units/s each second; e.g. a speed of 4 stops after 2 s.
        velocity = Vector2.MoveTowards(velocity, Vector2.zero, Time.deltaTime * 2);

        
    }

    void OnDestroy()
    {
        // Keeps destroyed bubbles out of the pool.
        available.Remove(this);
    }

    IEnumerator Pop()
    {
        sr.sprite = pops[i];

        yield return new WaitForSeconds(0.05f);
        available.Add(this);
        gameObject.SetActive(false);
    }

    public static CrabBubble GetBubble()
    {
        if (available.Count == 0)
        {
            return Tools.Create("Effects/CrabBubble").GetComponent<CrabBubble>();
        }

        else
        {
            CrabBubble ret = available[0];
            available.RemoveAt(0);
            ret.gameObject.SetActive(true);
            return ret;
        }
    }
}
