/*
 * A character slot on a selection screen: SetChar shows the named character's sprite, and Update
 * drives a highlight object from a one-frame flag plus a blinking countdown. Every box adds itself
 * to the shared allChars list in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharSelectBox : MonoBehaviour
{

    public static List<CharSelectBox> allChars;

    private BoxCollider2D col;

    public string charName = "lettuce";
    public GameObject highlight;
    public bool highlighting;
    public Image charSprite;

    public float selectTimer;

    public BoxCollider2D Col()
    {
        return col;
    }

    void Awake()
    {
        highlight = transform.Find("Highlight").gameObject;
        allChars = new List<CharSelectBox>();

        SetChar(charName);

        col = GetComponent<BoxCollider2D>();
    }

    // Use this for initialization
    void Start()
    {
        allChars.Add(this);

    }

    public void SetChar(string n)
    {
        charName = n;
        // Sprites are looked up by lowercased name under Characters, e.g. "Lettuce" loads
        // Characters/lettuce.
        charSprite.sprite = Resources.Load<Sprite>("Characters/" + n.ToLower());

        // An empty name marks a blocked slot: it gets an unmasked, centred sprite at 0.55 scale,
        // and the box's images are faded.
        if (n.Equals(string.Empty))
        {
            charSprite.sprite = Resources.Load<Sprite>("prevent");
            GetComponentInChildren<Mask>().enabled = false;
            charSprite.transform.localPosition = Vector3.zero;
            charSprite.transform.localScale *= 0.55f;

            Tools.SetAlpha(charSprite, 0.7f);

            foreach (Image i in GetComponentsInChildren<Image>())
            {
                Tools.SetAlpha(i, 0.3f);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        highlight.SetActive(highlighting);

        // The flag lasts one frame: it is shown here and then cleared, so a caller must set it
        // again every frame to keep the highlight on.
        highlighting = false;

        if (selectTimer > 0)
        {
            // Blinks in twelfths of a second: selectTimer 0.5 gives 6, which is even, so the
            // highlight is forced on; 0.45 gives 5, so the value set above stays.
            int timers = Mathf.FloorToInt(selectTimer * 12);
            if (timers % 2 == 0)
            {
                highlight.SetActive(true);
            }

            selectTimer -= Time.deltaTime;
        }

    }
}
