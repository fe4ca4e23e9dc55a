// Stand-in for the Reporter log viewer (the object "Reporter" that LogMa switches on and off): while the object is
// active it keeps the game's log messages; the player's console shows them (command `log`) as its window does.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>The messages received while the viewer is on, oldest first.</summary>
    public readonly List<string> logs = new List<string>();

    void Awake() => DontDestroyOnLoad(gameObject);

    void OnEnable() => Application.logMessageReceivedThreaded += Capture;

    void OnDisable() => Application.logMessageReceivedThreaded -= Capture;

    void Capture(string condition, string stackTrace, LogType type)
    {
        lock (logs) logs.Add(type == LogType.Log ? condition : "[" + type + "] " + condition);
    }
}
