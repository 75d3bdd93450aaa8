// Test helper: a second copy of the program, driven through its standard input, for the other peer.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public sealed class OtherPeer : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    readonly Play host;

    public OtherPeer(Play host)
    {
        this.host = host;
        string runner = Path.Combine(AppContext.BaseDirectory, "Runner.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", "\"" + runner + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        });
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public string Output { get { lock (output) return output.ToString(); } }

    /// <summary>Sends the commands, keeping this process's frames running meanwhile.</summary>
    public void Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            process.StandardInput.WriteLine(c);
            Pump(0.2);
        }
    }

    /// <summary>Runs this process's frames in real time until the condition holds.</summary>
    public void Until(Func<bool> condition, string what, double seconds = 20)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "Timed out waiting for " + what + "\n" + Output);
            Pump(0.05);
        }
    }

    /// <summary>Waits until the other peer has printed the text after the given point.</summary>
    public void UntilPrinted(string text, int from = 0) => Until(() => Output.IndexOf(text, from, StringComparison.Ordinal) >= 0, "'" + text + "'");

    /// <summary>Asks the other peer for its screen until it shows the text.</summary>
    public void UntilShown(string text)
    {
        int from = Output.Length;
        Until(() => { Do("show"); return Output.IndexOf(text, from, StringComparison.Ordinal) >= 0; }, "'" + text + "' on its screen");
    }

    public void Pump(double seconds)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            host.Driver.RunFrames(1);
            Thread.Sleep(15);
        }
    }

    public void Dispose()
    {
        try { process.StandardInput.WriteLine("quit"); process.WaitForExit(3000); } catch (Exception) { }
        if (!process.HasExited) process.Kill();
        process.Dispose();
    }
}
