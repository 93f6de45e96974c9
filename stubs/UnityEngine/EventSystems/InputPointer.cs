// Stands in for the mouse buttons of UnityEngine.Input while the player drags: a button held down over frames, then released.
namespace UnityEngine
{
    public static partial class Input
    {
        /// <summary>Stand-in only: presses (down this frame, held after) or releases (up the next frame) a mouse button.</summary>
        public static void SimulateMouseButton(int button, bool pressed)
        {
            KeyCode key = KeyCode.Mouse0 + button;
            lock (gate)
            {
                if (pressed)
                {
                    down.Add(key);
                    held.Add(key);
                }
                else if (held.Remove(key)) up.Add(key);
            }
        }
    }
}
