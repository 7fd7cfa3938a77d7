/*
 * Provides an on-screen debug console that keeps a fixed-size ring buffer of text lines per output
 * channel and shows a window of recent lines in a GUIText. OutputToConsole writes into a channel's
 * ring, and ShowOutput renders ConsoleMaxShowLine lines ending at a given slot. The NextRecord and
 * PreRecord buttons move a per-channel cursor that scrolls this window. OpenConsole must run
 * before any output, since it allocates the rings and sets the active flag that the other methods
 * check; CloseConsole drops the rings again. OnGUI draws the command buttons only while the
 * console is active, and debug builds open the console in Start.
 */
using UnityEngine;

/// <summary>
/// Used to implement debug console.
/// </summary>
public class ConsoleManager : MonoBehaviour
{
    public GUIText _output;

    EW_OUTPUT_TYPE _activeOutput;
    bool _isActive = false;
    bool _isPause = false;
    /// <summary>
    /// Slot of the newest line in each channel's ring.
    /// </summary>
    int[] _currentIdx =          new int[(int)EW_OUTPUT_TYPE.MAX];
    /// <summary>
    /// Number of lines written to each channel, capped at the ring size.
    /// </summary>
    int[] _currentChannelLength =new int[(int)EW_OUTPUT_TYPE.MAX];
    /// <summary>
    /// Per channel paging cursor; equals the channel length when showing the newest lines and is
    /// lowered by PreRecord to scroll back.
    /// </summary>
    int[] _currentChannelLengthPoint = new int[(int)EW_OUTPUT_TYPE.MAX];
    /// <summary>
    /// One ring of lines per channel. OpenConsole allocates these and CloseConsole sets them to
    /// null.
    /// </summary>
    OutputString[] _outputContent = new OutputString[(int)EW_OUTPUT_TYPE.MAX];

    public int _displayWidth = 80;
    public int _displayHeight = 200;

    // ------------------------------------------------------------
    public ConsoleManager()
    {        
    }

    // ------------------------------------------------------------
    static ConsoleManager _instance = null;
    public static ConsoleManager Instance
    {
        get
        {
            // The second test also catches a destroyed Unity object whose reference is not yet
            // null, so a replacement console gets found again.
            if (_instance == null || !_instance)
            {
                _instance = FindObjectOfType(typeof(ConsoleManager)) as ConsoleManager;
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Moved from GameConst, more appropriate to implement here as GUIText component is in this object.
    /// </summary>
    public EW_OUTPUT_TYPE ActiveOutput
    {
        get { return _activeOutput; }
        set
        {
            // The new channel is rendered before the field is stored. ShowOutput takes the channel
            // as its argument, so this order does not change what is drawn.
            if (_activeOutput != value)
            {
                ShowOutput(value);
            }
            _activeOutput = value;
        }
    }

    /// <summary>
    /// Moved from GameConst, more appropriate to implement here as GUIText component is in this object.
    /// </summary>
    public bool IsActive
    {
        get { return _isActive; }  
    }

    // ------------------------------------------------------------
    void Awake()
    {
        _isActive = false;
        _output.enabled = false;
    }

    // ------------------------------------------------------------
    void Start()
    {
        // Assigning the field directly bypasses the setter, so nothing is rendered before the
        // rings exist.
        _activeOutput = EW_OUTPUT_TYPE.FLURRY;       
        if (Debug.isDebugBuild) OpenConsole();
    }

    /// <summary>
    /// Set pause and resume button.
    /// </summary>
    public void ProcessPause()
    {
        // A GUILayout button reports true on the frame it is clicked, so these Process methods
        // only work when called from OnGUI.
        if (GUILayout.Button("Pause", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
        {
            // Toggles between frozen and normal game time through Time.timeScale.
            if (_isPause)
            {
                Time.timeScale = 1;
                _isPause = false;
            }
            else
            {
                Time.timeScale = 0;
                _isPause = true;
            }
        }
    }

    /// <summary>
    /// Set clear button.
    /// </summary>
    public void ProcessClear()
    {
        if (GUILayout.Button("Clear", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
        {
            ClearConsole();       
        }
    }

    /// <summary>
    /// Set Next record button.
    /// </summary>
    public void ProcessNextRecord()
    {
        if (GUILayout.Button("NextRecord", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
        {
            ShowOutput(ActiveOutput, NextRecord(ActiveOutput));
        }
    }

    /// <summary>
    /// Set Pre record button.
    /// </summary>
    public void ProcessPreRecord()
    {
        if (GUILayout.Button("PreRcord", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
        {
            ShowOutput(ActiveOutput, PreRecord(ActiveOutput));
        }
    }

    /// <summary>
    /// Set next channel button.
    /// </summary>
    public void ProcessNextChannel()
    {
        if (GUILayout.Button("NextChannel", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true)))
        {
            NextChannel();
        }
    }

    /// <summary>
    /// switch to next channel
    /// </summary>
    void NextChannel()
    {
        int oldOutputIdx = (int)ActiveOutput;
        // Channels cycle in enum order and wrap from the last value before MAX back to 0.
        if (oldOutputIdx < (int)EW_OUTPUT_TYPE.MAX - 1)
        {
            oldOutputIdx++;
        }
        else
        {
            oldOutputIdx = 0;
        }

        ActiveOutput = (EW_OUTPUT_TYPE)oldOutputIdx;

        // An empty channel gets a marker line so the switch is visible. A channel with content has
        // its cursor reset to the newest line before rendering.
        if (_currentChannelLength[(int)ActiveOutput] == 0)
        {
            OutputToConsole ("Set to next Channel", ActiveOutput);
        }
        else
        {
            _currentChannelLengthPoint[(int)ActiveOutput] = _currentChannelLength[(int)ActiveOutput];
            ShowOutput(ActiveOutput);
        }
    }

    // ------------------------------------------------------------
    void OnGUI()
    {
        if (_isActive)
        {
            // Determine where to show console
            GUI.BeginGroup(new Rect(0, _displayWidth, _displayWidth, _displayHeight));

            GUILayout.BeginArea(new Rect(0, 0, _displayWidth, _displayHeight));

            GUI.Box(new Rect(0, 0, _displayWidth, _displayHeight), string.Empty);

            // show console command buttons
            GUILayout.BeginVertical();

            ProcessNextRecord();

            ProcessPreRecord();

            ProcessNextChannel();

            ProcessPause();

            ProcessClear();
            
            GUILayout.EndVertical();

            GUILayout.EndArea();

            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Show actived otput channel data on GUI text.
    /// </summary>
    public void ShowOutput(EW_OUTPUT_TYPE otType)
    {
        if (_isActive)
        {
            int displayIdx = _currentIdx[(int)otType];

            // The window ends at the newest slot, so it starts N - 1 slots earlier and wraps
            // through the end of the ring. For example, with 10 lines shown and newest slot 3, the
            // start is -6 + 1000 = 994, so slots 994 to 999 and then 0 to 3 are shown.
            displayIdx = displayIdx - (GameManager.Instance.LateGameConst.ConsoleMaxShowLine - 1);
            
            if (displayIdx < 0)
            {
                displayIdx = displayIdx + _outputContent[(int)otType]._content.Length;
            }

            string shownText = string.Empty;

            for (int i = 0; i < GameManager.Instance.LateGameConst.ConsoleMaxShowLine; i++)
            {
                // Null and empty slots are skipped, so a short channel shows fewer lines rather
                // than blank ones.
                if (_outputContent[(int)otType]._content[displayIdx] != null && _outputContent[(int)otType]._content[displayIdx].Length > 0)
                {
                    shownText += "(" + otType.ToString() + ")" + _outputContent[(int)otType]._content[displayIdx] + "\n";
                }

                displayIdx++;
                if (displayIdx >= _outputContent[(int)otType]._content.Length)
                {
                    displayIdx = 0;
                }
            }
            _output.text = shownText;
        }
    }

    int NextRecord(EW_OUTPUT_TYPE otType)
    {
        if (_currentChannelLengthPoint[(int)otType] < _currentChannelLength[(int)otType])
        {
            _currentChannelLengthPoint[(int)otType]++;
        }

        // Returns the newest slot moved back by how far the cursor sits below the channel length.
        // For example, newest slot 3, length 1000 and cursor 1000 give 3. The cursor stops rising
        // at the length.
        return _currentIdx[(int)otType] + _currentChannelLengthPoint[(int)otType] - _currentChannelLength[(int)otType]; 

    }
    int PreRecord(EW_OUTPUT_TYPE otType)
    {
         // The cursor is lowered only while it is above ConsoleMaxShowLine, so scrolling back
         // stops at the oldest full page. For example, newest slot 3, length 1000 and cursor 1000
         // leave the cursor at 999 and return slot 2.
         if (_currentChannelLengthPoint[(int)otType] > GameManager.Instance.LateGameConst.ConsoleMaxShowLine)
        {
            _currentChannelLengthPoint[(int)otType]--;
        }
        return _currentIdx[(int)otType] + _currentChannelLengthPoint[(int)otType] - _currentChannelLength[(int)otType]; 
    }

    /// <summary>
    /// Show index of otput channel data on GUI text.
    /// </summary>
    public void ShowOutput(EW_OUTPUT_TYPE otType, int idx)
    {
        if (_isActive)
        {
            // Renders the same window as the one-argument overload, but ending at the given slot.
            // A negative slot from the paging methods is wrapped by the adjustment below.
            int displayIdx = idx;

            displayIdx = displayIdx - (GameManager.Instance.LateGameConst.ConsoleMaxShowLine - 1);

            if (displayIdx < 0)
            {
                displayIdx = displayIdx + _outputContent[(int)otType]._content.Length;
            }

            string shownText = string.Empty;

            for (int i = 0; i < GameManager.Instance.LateGameConst.ConsoleMaxShowLine; i++)
            {
                if (_outputContent[(int)otType]._content[displayIdx] != null && _outputContent[(int)otType]._content[displayIdx].Length > 0)
                {
                    shownText += "(" + otType.ToString() + ")" + _outputContent[(int)otType]._content[displayIdx] + "\n";
                }

                displayIdx++;

                if (displayIdx >= _outputContent[(int)otType]._content.Length)
                {
                    displayIdx = 0;
                }
            }

            _output.text = shownText; 
        }
    }

    /// <summary>
    /// Entrance of output message.
    /// </summary>
    public void OutputToConsole(string ot, EW_OUTPUT_TYPE otType)
    {
        if (_isActive)
        {
            // MAX is accepted as meaning the current active channel.
            if (otType == EW_OUTPUT_TYPE.MAX)
            {
                otType = ActiveOutput;
            }

            // The slot is advanced before writing, so the first line after OpenConsole lands in
            // slot 1. Once the ring is full, each new line overwrites the oldest.
            _currentIdx[(int)otType]++;

            if (_currentIdx[(int)otType] >= _outputContent[(int)otType]._content.Length)
            {
                _currentIdx[(int)otType] = 0;
            }

            _outputContent[(int)otType]._content[_currentIdx[(int)otType]] = ot;

            // Only the active channel is redrawn; other channels just accumulate lines.
            if (otType == ActiveOutput)
            {
                ShowOutput(otType);
            }

            if (_currentChannelLength[(int)otType] < _outputContent[(int)otType]._content.Length)
            {
                _currentChannelLength[(int)otType]++;
            }

            // Any new line snaps that channel's paging cursor back to the newest page.
            _currentChannelLengthPoint[(int)otType] = _currentChannelLength[(int)otType];
        }
    }

    public void OpenConsole()
    {
        _output.enabled = true;
        _isActive = true;

        // Each call replaces every channel's ring with a new 1000-slot array and resets its write
        // slot to 0.
        for (int i = 0; i < (int)EW_OUTPUT_TYPE.MAX; i++)
        {
            _outputContent[i] = new OutputString();
            _outputContent[i]._content = new string[1000];
            _currentIdx[i] = 0;
        }
    }

    public void CloseConsole()
    {
        _isActive = false;
        _output.enabled = false;

        for (int i = 0; i < _outputContent.Length; i++)
        {
            _outputContent[i] = null;
        }
    }

    /// <summary>
    /// Set clear content function
    /// </summary>
    public void ClearConsole()
    {
        if (_outputContent != null)
        {
            for (int i = 0; i < _outputContent.Length; i++)
            {
                if (_outputContent[i] != null)
                {
                    for (int j = 0; j < _outputContent[i]._content.Length; j++)
                    {
                        // Slots are set to empty strings rather than null, and ShowOutput skips
                        // both.
                        _outputContent[i]._content[j] = string.Empty;
                    }
                }
                // Counters are reset for every channel, even one whose ring is null.
                _currentIdx[i] = 0;
                _currentChannelLength[i] = _currentIdx[i];
                _currentChannelLengthPoint[i] = _currentChannelLength[i];
            }
        }

        // Redraws the active channel, which is now blank. ShowOutput does nothing while the
        // console is inactive.
        ShowOutput(ActiveOutput);
    }
}
