/*
 * Stands up a loopback TCP log server and checks the error reports the logger sends it, then loads
 * and releases a texture asset written to disk as JSON. LogServer's accept thread and
 * per-connection reader threads append received lines to one list under a lock, and the tests poll
 * it through ReportsWith. Each logging test points the logger at its own server and tags its
 * message with a fresh GUID, so lines from other tests never match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Error reports to the log server, as the app registers its reporter, and an asset loaded and
/// released through the resource loader. They drive the engine, so they share its collection.
/// </summary>
[Collection("Engine")]
public class AssetsAndLoggingTests
{
    /// <summary>
    /// A log server on loopback that keeps every line (one report each) it is sent.
    /// </summary>
    sealed class LogServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS pick a free port; Port reads the one chosen once Start has run.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Written by reader threads and read by test threads, so every access locks the list
        /// itself.
        /// </summary>
        readonly List<string> lines = new List<string>();

        public LogServer()
        {
            listener.Start();
            // Background, so a blocked accept never keeps the test process alive.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        void Accept()
        {
            try {
                while (true) {
                    TcpClient client = listener.AcceptTcpClient();
                    // One reader thread per connection, so reports are read whether the logger
                    // reuses a connection or opens a new one.
                    new Thread(() => {
                        using (var reader = new StreamReader(client.GetStream())) {
                            string line;
                            // ReadLine returns null when the sender closes the stream, which ends
                            // this reader.
                            while ((line = reader.ReadLine()) != null) {
                                lock (lines) { lines.Add(line); }
                            }
                        }
                    }) { IsBackground = true }.Start();
                }
            } catch (SocketException) {
                // Stopped.
            }
        }

        public List<JsonElement> ReportsWith(string text)
        {
            lock (lines) {
                // Each matching line is parsed as a whole JSON document; the result is a new list,
                // so callers use it outside the lock.
                return lines.Where(l => l.Contains(text)).Select(l => JsonDocument.Parse(l).RootElement).ToList();
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw SocketException, which
            // Accept catches to end its loop.
            listener.Stop();
        }
    }

    [Fact]
    public void AnErrorIsSentOnceToTheLogServerAndARepeatIsNot()
    {
        using (var server = new LogServer()) {
            LogstashLogger.Instance.ServerHostname = "127.0.0.1";
            LogstashLogger.Instance.ServerPort = server.Port;
            App.EnsureInit();
            string text = "Bundle test.assetbundle not downloaded " + Guid.NewGuid().ToString("N");

            // Error code 81 on channel "asset"; the report's @fields carry these back as the
            // strings "81" and "asset".
            Logger.ErrorCh("asset", 81, text);
            // SpinUntil polls for up to 10000 ms and returns false on timeout, failing with the
            // message.
            Assert.True(SpinWait.SpinUntil(() => server.ReportsWith(text).Count > 0, 10000), "no report reached the log server");
            Logger.ErrorCh("asset", 81, text);
            // The repeat gets a full second to arrive; Assert.Single below fails if it did.
            Thread.Sleep(1000);

            var report = Assert.Single(server.ReportsWith(text));
            Assert.StartsWith(text, report.GetProperty("@message").GetString());
            JsonElement fields = report.GetProperty("@fields");
            Assert.Equal(("81", "asset", "local"), (fields.GetProperty("errorCode").GetString(), fields.GetProperty("channel").GetString(), fields.GetProperty("environment").GetString()));
        }
    }

    [Fact]
    public void AReportThatCouldNotStartConnectingIsSentWithTheNextOne()
    {
        using (var server = new LogServer()) {
            App.EnsureInit();
            LogstashLogger.Instance.ServerHostname = "127.0.0.1";
            // No connection can start to a port out of range.
            LogstashLogger.Instance.ServerPort = -1;
            string first = "Bundle first.assetbundle not downloaded " + Guid.NewGuid().ToString("N");
            // Sent while the port is -1, so this report cannot go out yet.
            Logger.ErrorCh("asset", 82, first);

            LogstashLogger.Instance.ServerPort = server.Port;
            string second = "Bundle second.assetbundle not downloaded " + Guid.NewGuid().ToString("N");
            Logger.ErrorCh("asset", 83, second);
            // Only the second report is waited for; the first must then have arrived too.
            Assert.True(SpinWait.SpinUntil(() => server.ReportsWith(second).Count > 0, 10000), "the failed connect blocked every later report");
            Assert.Contains(server.ReportsWith(first), r => r.GetProperty("@message").GetString().StartsWith(first));
        }
    }

    /// <summary>
    /// The frame header of a 4x2 JPEG (start of image, baseline frame, end of image).
    /// </summary>
    internal static readonly byte[] Jpeg = { 0xFF, 0xD8, 0xFF, 0xC0, 0x00, 0x11, 0x08, 0x00, 0x02, 0x00, 0x04, 0x03, 0x01, 0x22, 0x00, 0x02, 0x11, 0x01, 0x03, 0x11, 0x01, 0xFF, 0xD9 };

    [Fact]
    public void AJpegAssetLoadsThroughTheResourceLoaderAndEachReleaseIsCounted()
    {
        // A resource link holding JPEG data, as the content build stores one under Managed/.
        string id = "tests/banner-" + Guid.NewGuid().ToString("N");
        // Under the test output directory, with a GUID in the id so runs never collide.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Managed", id + ".asset");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // The JPEG bytes go in as base64 inside the JSON; "Clamp" is checked back as the texture's
        // wrap mode.
        File.WriteAllText(file, "{ \"type\": \"ResourceLink\", \"fields\": { \"JpegData\": \"" + Convert.ToBase64String(Jpeg) + "\", \"JpegWrapMode\": \"Clamp\" } }");
        try {
            ResourceLoader loader = ResourceLoader.Instance;

            var texture = Assert.IsType<Texture2D>(loader.Load(id));
            Assert.Equal((4, 2, TextureWrapMode.Clamp), (texture.width, texture.height, texture.wrapMode));
            // A second Load gives the same texture and, as the two releases below show, counts a
            // second holder.
            Assert.Same(texture, loader.Load(id));

            loader.Release(texture);
            // Each release is checked only after a frame has run.
            EngineLoop.RunFrames(1);
            Assert.Same(texture, loader.Pool.FindRetained(id));
            // Unity's overloaded == reports a destroyed object as null, so false here means the
            // texture survives the first of two releases.
            Assert.False(texture == null);

            loader.Release(texture);
            EngineLoop.RunFrames(1);
            Assert.Null(loader.Pool.FindRetained(id));
            Assert.True(texture == null, "the texture is destroyed once its last holder releases it");
        } finally {
            // Deleted in finally so a failed assertion leaves no stray asset behind.
            File.Delete(file);
        }
    }
}
