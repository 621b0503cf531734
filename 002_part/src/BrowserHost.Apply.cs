using System.Windows.Forms;
using CefSharp.WinForms.Internals;

public sealed partial class BrowserHost
{
    private void ApplyCanGoForward(bool canGoForward)
    {
        forwardButton.Enabled = canGoForward;
    }

    private void ApplyText(string text)
    {
        this.Text = text;
    }

    private void ApplyStatus(string text)
    {
        statusLabel.Text = text;
    }

    private void ApplyProgressVisible(bool visible)
    {
        progressBar.Visible = visible;
    }

    private void ApplyCancelVisible(bool visible)
    {
        cancelLink.Visible = visible;
    }

    private void ApplyStatusVisible(bool visible)
    {
        statusStrip.Visible = visible;
    }

    /// <summary>
    /// Opens the address in this window's browser, in front when activate is set.
    /// </summary>
    public void OpenUrl(string url, bool activate)
    {
        this.InvokeOnUiThreadIfRequired(() =>
        {
            browser.Load(url);
            if (activate)
            {
                Activate();
            }
        });
    }
}
