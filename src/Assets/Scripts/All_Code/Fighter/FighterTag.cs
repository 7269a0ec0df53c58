/*
 * Floats a player's name tag 2.25 units above its Fighter, moved up to 1 unit toward the main
 * camera, with text from FFF.tags. It hides itself once the parent is gone.
 */
using UnityEngine;

public class FighterTag : MonoBehaviour
{
    public Fighter parent;
    public TextMesh tm;
    public SpriteRenderer box;

    private void Update()
    {
        if(parent == null)
        {
            gameObject.SetActive(false);
            return;
        }

        Vector3 tagPos = parent.transform.position + new Vector3(0, 2.25f, 0);
        tagPos = Vector3.MoveTowards(tagPos, Camera.main.transform.position, 1f);
        tm.text = FFF.tags[parent.player];
        transform.position = tagPos;
    }
}
