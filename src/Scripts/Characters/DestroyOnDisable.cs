using UnityEngine;

public class DestroyOnDisable : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Disabling this component or the object destroys the whole GameObject, so it cannot be
    /// re-enabled.
    /// </summary>
    void OnDisable()
    {
        Destroy(gameObject);
    }
}
