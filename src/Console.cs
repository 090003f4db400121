/*
 * Shows Unity log messages in a draggable IMGUI window toggled by a key, an on-screen button or
 * the ToggleConsole event. HandleLog receives each message while the component is enabled, derives
 * a category from a bracketed tag, drops a message equal to the last stored one and caps info and
 * warning entries. ConsoleWindow then draws the stored entries filtered by type buttons and
 * per-category buttons, with a stack-trace pane for the chosen entry. Entries live only in memory,
 * and the Clear button empties them.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class Console : MonoBehaviour
{
    public static readonly System.Version version = new System.Version(1, 0);
    /// <summary>
    /// Finds the first bracketed tag in a message; the shortest text between brackets is taken, so
    /// "[Net] [Io] x" yields the category Net.
    /// </summary>
    const string pattern = @"\[.+?\]";
    const int margin = 20;

    readonly Dictionary<string, bool> categoriesFilter = new Dictionary<string, bool>();
    readonly GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    readonly GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");
    readonly List<ConsoleMessage> entries = new List<ConsoleMessage>();
    bool bgSolid;

    bool collapse;
    bool errorEnabled = true;
    int infoCount;

    /// <summary>
    /// Starts false, so plain log messages stay hidden until the Info button is pressed; warnings
    /// and errors start shown.
    /// </summary>
    bool logEnabled;
    Vector2 scrollPos;
    bool show;
    string stackTrace = "Press STACK button to show item stack trace.";

    Vector2 stackScrollPos;
    public KeyCode toggleKey = KeyCode.BackQuote;
    int warningCount;
    bool warningEnabled = true;
    /// <summary>
    /// Sized from the screen when the component is created, leaving a margin on each side.
    /// </summary>
    Rect windowRect = new Rect(Console.margin, Console.margin, Screen.width - (Console.margin * 2), Screen.height - (Console.margin * 2));

    void OnEnable()
    {
        // OnDisable undoes both registrations so no callback reaches a disabled console.
        Application.RegisterLogCallback(HandleLog);
        EvtBase<EvtDelegate>.Register("ToggleConsole", this.ToggleConsole);
    }

    void OnDisable()
    {
        Application.RegisterLogCallback(null);
        EvtBase<EvtDelegate>.Unregister("ToggleConsole", this.ToggleConsole);
    }

    void Update()
    {
        if (Input.GetKeyDown(toggleKey))
            show = !show;
    }

    private void ToggleConsole()
    {
        show = !show;
    }

    void OnGUI()
    {
        // The button is drawn even while the window is hidden, so it always offers a way to open
        // the console.
        if (GUI.Button(new Rect(10, 350, 50, 50), "CONSOLE") )
            show = !show;

        if (!show)
            return;

        if (bgSolid)
        {
            GUI.backgroundColor = Color.black;
        }
        else
        {
            GUI.backgroundColor = Color.gray;
        }

        // The fixed window id keeps GUILayout.Window tracking the same window across frames.
        windowRect = GUILayout.Window(123456, windowRect, ConsoleWindow, "Console");
    }


    void SetEnabledColor(bool enabled)
    {
        if (enabled)
            GUI.contentColor = Color.white;
        else
            GUI.contentColor = Color.gray;
    }

    void ConsoleWindow(int windowID)
    {
        GUILayout.BeginHorizontal(GUILayout.MaxWidth(800));

        SetEnabledColor(logEnabled);
        if (GUILayout.Button("Info", GUILayout.Width(40)))
        {
            logEnabled = !logEnabled;
        }

        SetEnabledColor(warningEnabled);
        if (GUILayout.Button("Warn", GUILayout.Width(40)))
        {
            warningEnabled = !warningEnabled;
        }

        SetEnabledColor(errorEnabled);
        if (GUILayout.Button("Error", GUILayout.Width(40)))
        {
            errorEnabled = !errorEnabled;
        }

        // Keys are copied to a list first, so the buttons below can write to categoriesFilter
        // while the categories are walked.
        List<string> categoriesList = new List<string>();
        foreach (string s in categoriesFilter.Keys)
        {
            categoriesList.Add(s);
        }

        foreach (string category in categoriesList)
        {
            SetEnabledColor(categoriesFilter[category]);
            if (GUILayout.Button(category))
            {
                categoriesFilter[category] = !categoriesFilter[category];
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Width(700));
        for (int i = 0; i < entries.Count; i++)
        {
            ConsoleMessage entry = entries[i];

            // Stop here if we're collapsing and the previous entry is the same as this one.
            if (collapse && i > 0)
            {
                if (entry.message == entries[i - 1].message)
                {
                    continue;
                }
            }

            bool hide = false;
            // Exception and Error share the error filter and colour; every type other than these
            // and Warning, including Assert, falls under the Info filter.
            switch (entry.type)
            {
                case LogType.Exception:
                case LogType.Error:
                    {
                        GUI.contentColor = new Color(1, 0.25f, 0);
                        if (!errorEnabled)
                            hide = true;
                        break;
                    }
                case LogType.Warning:
                    {
                        GUI.contentColor = Color.yellow;
                        if (!warningEnabled)
                            hide = true;
                        break;
                    }
                default:
                    {
                        GUI.contentColor = Color.white;
                        if (!logEnabled)
                            hide = true;
                        break;
                    }
            }

            // Every stored entry has its category in categoriesFilter, since HandleLog adds the
            // key before storing the message, so this lookup finds it.
            if (!categoriesFilter[entry.category])
                hide = true;

            if (hide == false)
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("STACK", GUILayout.Width(70)))
                {
                    stackTrace = entry.stackTrace;
                }
                GUILayout.Label(entry.message);
                GUILayout.EndHorizontal();
            }
        }
        GUI.contentColor = Color.white;
        GUILayout.EndScrollView();
        GUILayout.BeginVertical();
        if (GUILayout.Button("UP"))
        {
            // The UP and DOWN buttons move the list by 300 pixels per press.
            scrollPos.y -= 300;
        }
        if (GUILayout.Button("DOWN"))
            scrollPos.y += 300;

        if (GUILayout.Button("BG"))
        {
            bgSolid = !bgSolid;
        }

        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        stackScrollPos = GUILayout.BeginScrollView(stackScrollPos, GUILayout.Height(120));
        GUILayout.Label(stackTrace);
        GUILayout.EndScrollView();
        GUILayout.BeginHorizontal();
        // Clearing keeps categoriesFilter, so category buttons and their on or off state survive.
        if (GUILayout.Button(clearLabel))
        {
            entries.Clear();
            infoCount = 0;
            warningCount = 0;
        }
        collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));
        GUILayout.EndHorizontal();
        // Only the top 20 pixels of the window act as a drag handle.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
    }

    void HandleLog(string message, string stackTrace, LogType type)
    {
        ConsoleMessage em = new ConsoleMessage(message, stackTrace, type);
        // The category is registered before the duplicate check, so even a dropped message adds
        // its category button.
        if (!categoriesFilter.ContainsKey(em.category))
            categoriesFilter.Add(em.category, true);

        //If the last entry is the same as this entry, dont add it. This is to stop the console filling up too
        //quickly with similar messages.
        if (entries.Count > 0)
        {
            if (message == entries[entries.Count - 1].message)
            {
                return;
            }
        }

        entries.Add(em);

        bool overMaxCount = false;
        // Only Log and Warning are counted and capped; errors, exceptions and asserts accumulate
        // without limit. Past 150 of a type, the oldest entry of that type is removed, so the
        // 151st info message brings the info count back to 150.
        switch (type)
        {
            case LogType.Log:
                {
                    infoCount++;
                    if (infoCount > 150)
                    {
                        overMaxCount = true;
                    }
                    break;
                }
            case LogType.Warning:
                {
                    warningCount++;
                    if (warningCount > 150)
                    {
                        overMaxCount = true;
                    }
                    break;
                }
        }

        if (overMaxCount)
        {
            //Remove the first instance of this log type.
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].type == type)
                {
                    entries.RemoveAt(i);

                    if (type == LogType.Log)
                    {
                        infoCount--;
                    }
                    else if (type == LogType.Warning)
                    {
                        warningCount--;
                    }
                    break;
                }
            }
        }
    }

    struct ConsoleMessage
    {
        public readonly string category;
        public readonly string message;
        public readonly string stackTrace;
        public readonly LogType type;

        public ConsoleMessage(string message, string stackTrace, LogType type)
        {
            this.message = message;
            this.stackTrace = stackTrace;
            this.type = type;

            // A tag of 3 to 29 characters including brackets becomes the category with its
            // brackets removed, so "[Net] ok" gives Net; a longer tag or none gives default.
            var match = Regex.Match(message, pattern);
            if (match.Length > 0 && match.Length < 30)
            {
                category = match.Value;
                category = category.Replace("]", string.Empty);
                category = category.Replace("[", string.Empty);
            }
            else
            {
                category = "default";
            }
        }
    }
}
