/*
 * Keeps a Moments.Recorder recording continuously and plays two sounds once a requested save
 * finishes. Save raises the processing flag; the recorder callbacks switch it to saving, then
 * clear it and restart recording. A coroutine polls both flags each frame until they clear.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GifRecorder : MonoBehaviour
{
    Moments.Recorder m_Recorder;

    string m_LastFile = string.Empty;
    float m_Progress;

    bool m_IsSaving;
    bool m_Processing;

    /// <summary>
    /// Holds the last instance to wake, so callers can reach Save through it.
    /// </summary>
    public static GifRecorder inst;

    private void Awake()
    {
        inst = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_Recorder = GetComponent<Moments.Recorder>();
        m_Recorder.Record();
        m_Recorder.OnPreProcessingDone = OnProcessingDone;
        m_Recorder.OnFileSaveProgress = OnFileSaveProgress;
        m_Recorder.OnFileSaved = OnFileSaved;
    }

    void OnProcessingDone()
    {
        m_Processing = false;
        m_IsSaving = true;
    }

    void OnFileSaveProgress(int id, float percent)
    {
        // Stores progress as a percentage, e.g. 0.42 becomes 42.
        m_Progress = percent * 100;
    }

    void OnFileSaved(int id, string filepath)
    {
        m_LastFile = filepath;
        m_IsSaving = false;
        m_Recorder.Record();
    }

    void OnDestroy()
    {
    }

    public void Save()
    {
        m_Recorder.Save();
        m_Progress = 0;
        m_Processing = true;

        StartCoroutine(PingMeWhenDone());
    }

    IEnumerator PingMeWhenDone()
    {
        while (m_IsSaving || m_Processing)
        {
            yield return 1;
        }

        Tools.PlaySound("pulse1");
        Tools.PlaySound("pulse");
    }
}
