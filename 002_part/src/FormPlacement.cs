using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Shows forms on top of all other windows without activating them
/// </summary>
public sealed class FormPlacement
{

    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(int hwnd, int hwndInsertAfter, int x, int y, int cx, int cy, uint wFlags);

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr windowHandle, int nCmdShow);

    /// <summary>
    /// Shows the form topmost without activating it
    /// </summary>
    /// <param name="form">Form</param>
    public static void ShowTopmost(Form form)
    {
        // Showing with SW_SHOWNOACTIVATE first makes the window visible without taking focus from
        // the active window.
        ShowWindow(form.Handle, 0x04); // 0x04 SW_SHOWNOACTIVATE
        // Reapplying the current bounds keeps the form where it is while HWND_TOPMOST raises it
        // above all other windows.
        SetWindowPos(form.Handle.ToInt32(), -1, form.Left, form.Top, form.Width, form.Height, 16u); // -1 HWND_TOPMOST, 16 - SWP_NOACTIVATE
    }
}
