/*
 * Event message wrapping a single WPF keyboard Key value that can be set after construction.
 */
using System.Windows.Input;

namespace AntiRansomware.Events
{
    public class KeyPressEvent
    {
        public KeyPressEvent(Key pressedKey)
        {
            PressedKey = pressedKey;
        }

        public Key PressedKey { get; set; }
    }
}
