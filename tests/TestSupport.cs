using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>An HTTP server on 127.0.0.1 that records the paths asked for and answers with respond.</summary>
internal sealed class LocalServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    public readonly List<string> Requests = new List<string>();
    public readonly string Url;

    public LocalServer(Action<HttpListenerContext> respond)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                lock (Requests) Requests.Add(context.Request.RawUrl);
                try { respond(context); context.Response.Close(); } catch (Exception) { }
            }
        }) { IsBackground = true }.Start();
    }

    public bool Saw(string path)
    {
        return Ui.PumpUntil(() => { lock (Requests) return Requests.Contains(path); });
    }

    public void Dispose()
    {
        listener.Close();
    }
}

internal static class Ui
{
    /// <summary>Runs the message loop until the condition holds or ten seconds pass.</summary>
    public static bool PumpUntil(Func<bool> condition, int milliseconds = 10000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return condition();
    }

    /// <summary>Runs act on the window's thread once a window of type T shows, also inside a modal loop.</summary>
    public static void WhenShown<T>(Action<T> act, Func<T, bool> match = null) where T : Form
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.IsHandleCreated && (match == null || match(f)));
            if (form == null)
                return;
            timer.Dispose();
            // Mono shows a form before it knows the form's thread (InvokeRequired is false until then), so act
            // goes through the form's own queue.
            form.BeginInvoke(new Action(() => act(form)));
        };
        timer.Start();
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }
}
