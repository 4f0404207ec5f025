/*
 * An in-game IMGUI overlay that collects Unity's own log messages and named custom logs, then
 * shows any one of them as scrollable text. Start subscribes HandleLog to
 * Application.logMessageReceived and enables drawing, and OnDestroy unsubscribes it. HandleLog
 * always appends to entry 0, while Log adds or extends named entries. OnGUI draws a corner toggle
 * button, and opening the overlay pauses game time.
 */
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

public class IMGUIDebug : BaseBehaviour
{
    const int TOGGLE_WIDTH = 25;

    /// <summary>
    /// m_logNames and m_logContents stay parallel, so index i of one belongs to index i of the
    /// other, and slot 0 is the Unity log.
    /// </summary>
    List<string> m_logNames = new List<string>() { "UNITY" };
    List<string> m_logContents = new List<string>() { string.Empty };
    bool m_display;
    bool m_started;
    int m_indexToShow = -1;
    [SerializeField]
    int m_max = 32764 / 2;
    [SerializeField]
    Vector2 m_scrollPosition;
    [SerializeField]
    float m_timeScale;

    protected override void Start()
    {
        m_started = true;
        Application.logMessageReceived += HandleLog;
        DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroy()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        m_logContents[0] = m_logContents[0] + type.ToString() + " : " + logString + "\nStack Trace : " + stackTrace + "\n\n";
    }

    public void Log(string name, string log)
    {
        if (!m_logNames.Contains(name))
        {
            m_logNames.Add(name);
            // A new name's content starts with the log itself, with no leading newline.
            m_logContents.Add(log);
            return;
        }

        int index = m_logNames.IndexOf(name);
        string content = m_logContents[index] + "\n" + log;
        m_logContents[index] = content;
    }

    void OnGUI()
    {
        if (m_started)
        {
            ShowToggle();

            if (m_display)
            {
                ShowBody();
            }
        }
    }

    void ShowToggle()
    {
        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();

        // Pushes the button toward the right edge of the screen.
        GUILayout.Space(Screen.width - TOGGLE_WIDTH);
        if (GUILayout.Button(string.Empty, GUILayout.Width(TOGGLE_WIDTH )))
        {
            m_display = !m_display;
            // A scale of zero is not saved, so the value restored on closing is the last nonzero
            // one. Opening sets the scale to 0, and closing restores the saved scale.
            if (Time.timeScale != 0.0f)
            {
                m_timeScale = Time.timeScale;
            }
            Time.timeScale = !m_display ? m_timeScale : 0.0f;
        }

        GUILayout.EndHorizontal();
    }

    void ShowBody()
    {
        GUIStyle buttonStyle = GUI.skin.button;
        buttonStyle.alignment = TextAnchor.MiddleLeft;
        // Three columns of name buttons. The default of -1 selects nothing, so the body stops
        // before drawing any text.
        m_indexToShow = GUILayout.SelectionGrid(m_indexToShow, m_logNames.ToArray(), 3, buttonStyle);

        if (m_indexToShow < 0)
        {
            return;
        }

        m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition);

        string content = m_logContents[m_indexToShow];
        // textarea has maximum length, so we need chunk log.
        for (int i = 0; i < content.Length; i += m_max)
        {
            int chunkLength = m_max;

            // The last chunk is cut short. For example, with 20000 characters there are chunks at
            // 0 (16382 long) and at 16382 (3618 long).
            if (i + chunkLength > content.Length)
            {
                chunkLength = content.Length - i;
            }

            GUILayout.TextArea(content.Substring(i, chunkLength));
        }

        GUILayout.EndScrollView();
    }
}
