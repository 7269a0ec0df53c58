using UnityEngine;

public class Fuckingoh : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Random scale per axis every frame; negative values mirror the object.
        transform.localScale = new Vector3(Random.RandomRange(-2f, 2f), Random.RandomRange(-2f, 2f), Random.RandomRange(-2f, 2f));
        transform.localPosition += (Vector3)Random.insideUnitCircle * Time.deltaTime;

    }
}
