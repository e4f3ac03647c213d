/*
 * Each test loads the plugin with a recording terminal log in place, then checks what reaches that
 * log and which hosts the plugin connects to. Load installs the log before it constructs
 * EntryPoint, so the start-up line is captured too. The network test routes HttpClient through a
 * loopback listener that acts as a proxy and records the host:port of each request. Tests run one
 * at a time because they swap shared static logs and the process-wide default proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin;
using Resto.Front.Api;
using Xunit;

// The tests share Serilog.Log.Logger and the terminal log.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PluginTests
{
    sealed class RecordingLog : ILog
    {
        public readonly List<string> Lines = new List<string>();
        public void Info(string message) => Lines.Add("Info " + message);
        public void Warn(string message) => Lines.Add("Warn " + message);
        public void Error(string message) => Lines.Add("Error " + message);
        /// <summary>
        /// Only the exception's message is kept, so the expected lines end in " / boom" rather than
        /// a full stack trace.
        /// </summary>
        public void Error(string message, Exception exception) => Lines.Add("Error " + message + " / " + exception.Message);
    }

    static RecordingLog Load(out EntryPoint plugin)
    {
        var log = new RecordingLog();
        PluginContext.Log = log;
        plugin = new EntryPoint();
        return log;
    }

    [Fact]
    public void LoadStartsTheModuleAndUnloadStopsItLast()
    {
        var log = Load(out var plugin);
        Assert.Equal(new[] { "Info Plugin started, version 0.1.70.10." }, log.Lines);

        plugin.Dispose();
        // Written after unload; the final assert shows it must not reach the terminal log.
        Serilog.Log.Information("after unload");

        Assert.Equal(new[] { "Info Plugin started, version 0.1.70.10.", "Info Plugin module stopped.", "Info Plugin stopped." }, log.Lines);
    }

    [Fact]
    public void SerilogEventsReachTheTerminalLogAtTheirLevels()
    {
        var log = Load(out var plugin);
        Serilog.Log.Information("information {Number}", 1);
        Serilog.Log.Warning("warning");
        Serilog.Log.Error(new InvalidOperationException("boom"), "error with exception");
        Serilog.Log.Error("error alone");
        Serilog.Log.Fatal(new InvalidOperationException("crash"), "fatal");
        plugin.Dispose();

        // Skip(1) drops the start-up line and Take(5) drops the lines written at unload; Fatal
        // arrives as Error because ILog has no fatal level.
        Assert.Equal(
            new[] { "Info information 1", "Warn warning", "Error error with exception / boom", "Error error alone", "Error fatal / crash" },
            log.Lines.Skip(1).Take(5));
    }

    [Fact]
    public void InformationGoesToTheCollectorAndWarningsToSentryToo()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var hosts = new List<string>();
        _ = Task.Run(async () =>
        {
            while (true)
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    var request = await new StreamReader(client.GetStream()).ReadLineAsync();
                    // For HTTPS through a proxy the first line reads like "CONNECT host:443
                    // HTTP/1.1", so index 1 is the host:port asked for.
                    lock (hosts) hosts.Add(request.Split(' ')[1]);
                }
        });
        var proxy = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        try
        {
            var elk = new Uri(Consts.ElkUrl).Host + ":443";
            var sentry = new Uri(Consts.SentryDsn).Host + ":443";

            Load(out var plugin);
            Serilog.Log.Information("information");
            plugin.Dispose();
            // SpinUntil returns false if ten seconds pass without the host appearing, which fails
            // the test.
            Assert.True(SpinWait.SpinUntil(() => { lock (hosts) return hosts.Contains(elk); }, 10000));
            // An Information event alone must not open a connection to the Sentry host.
            lock (hosts) Assert.DoesNotContain(sentry, hosts);

            Load(out plugin);
            Serilog.Log.Warning("warning");
            plugin.Dispose();
            Assert.True(SpinWait.SpinUntil(() => { lock (hosts) return hosts.Contains(sentry); }, 10000));
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
            listener.Stop();
        }
    }
}
