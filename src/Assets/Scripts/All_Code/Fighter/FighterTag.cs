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

        Vector3 yoo = parent.transform.position + new Vector3(0, 2.25f, 0);
        yoo = Vector3.MoveTowards(yoo, Camera.main.transform.position, 1f);
        tm.text = FFF.tags[parent.player];
        transform.position = yoo;
    }
}
