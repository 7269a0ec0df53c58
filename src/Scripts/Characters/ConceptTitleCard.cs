using UnityEngine;
using UnityEngine.SceneManagement;
public class ConceptTitleCard : MonoBehaviour
{

    public string scene_to_load = string.Empty;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SceneManager.LoadScene(scene_to_load);
            // Stops Update so another Return cannot request the load again before the scene
            // switches.
            enabled = false;
        }
    }
}
