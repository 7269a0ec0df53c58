/*
 * An on-screen log: Log adds a message with a 5 s timer, and each frame Update counts all timers
 * down and rebuilds the Text from messages whose timer is still positive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class FFFConsole : MonoBehaviour
{

    private Text text;

    /// <summary>
    /// logs and timers match by index; entries are never removed, only hidden once their timer
    /// expires.
    /// </summary>
    List<string> logs = new List<string>();
    List<float> timers = new List<float>();

    public static FFFConsole inst;

    void Awake()
    {
        text = GetComponent<Text>();
        // The last console to awake is the one reachable through inst.
        inst = this;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < timers.Count; i++)
        {
            timers[i] -= Time.deltaTime;
        }

        string s = string.Empty;
        for (int i = 0; i < logs.Count; i++)
        {
            if (timers[i] > 0)
            {
                s += logs[i] + "\n";
            }
        }

        text.text = s;

    }

    public void Log(string s)
    {
        logs.Add(s);
        timers.Add(5);
    }
}
