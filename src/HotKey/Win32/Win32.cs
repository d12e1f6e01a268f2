/*
 * Declares a window-message handler whose message and handled flag are passed by reference, and
 * modifier keys that each take a separate bit.
 */
using System.Windows.Forms;

namespace HotKey.Win32
{
    public delegate void MessageEventHandler(object Sender, ref Message msg, ref bool Handled);

    public enum Modifiers : int
    {
        MOD_ALT = 1,

        MOD_CONTROL = 2,

        MOD_SHIFT = 4,

        MOD_WIN = 8
    }
}
