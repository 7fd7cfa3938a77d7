// Stand-in for the engine's input and immediate-mode GUI: Input answers the keys and axes that the
// host was told (a key pressed or released is seen for one frame), and GUILayout.Button answers
// true for the label that the host pressed this frame. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        internal static void Reset() { _down.Clear(); _up.Clear(); _axes.Clear(); }
        internal static void EndFrame() { _down.Clear(); _up.Clear(); }

        /// <summary>The host's key command: seen by GetKeyDown or GetKeyUp during the next frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) _down.Add(key);
            else _up.Add(key);
        }

        /// <summary>The host's axis command: the axis keeps the value until it is set again.</summary>
        public static void SetAxis(string name, float value) { _axes[name] = value; }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static float GetAxis(string name) { float v; return _axes.TryGetValue(name, out v) ? v : 0f; }
    }

    public class GUILayoutOption { }

    public static class GUILayout
    {
        /// <summary>The label of the OnGUI button that the host pressed for this frame; a button consumes it.</summary>
        public static string Pressed;

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            if (Pressed == null || Pressed != text) return false;
            Pressed = null;
            return true;
        }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginArea(Rect area) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
    }

    public static class GUI
    {
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void Box(Rect position, string text) { }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }
}
