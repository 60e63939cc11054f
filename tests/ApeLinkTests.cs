using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using com.torvinex.apelink;
using com.torvinex.profiler;
using JsonFx.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug console started as the host starts it and driven through the engine's frame loop,
/// with commands run over HTTP. Tests that drive the engine share the "Engine" collection, so
/// they never run at the same time.
/// </summary>
[Collection("Engine")]
public class ApeLinkTests
{
    static readonly HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip });

    static ApeLinkTests()
    {
        EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "apelink-tests-" + Guid.NewGuid().ToString("N"));
        // One console per process: WebService never closes its listener on port 8080.
        ApeLink.Initialise(false);
        ApeLink.Instance.RegisterModule(new ApeLinkProfilerModule());
    }

    static string Get(string path)
    {
        var answer = client.GetStringAsync("http://localhost:8080/" + path);
        Assert.True(EngineLoop.RunUntil(() => answer.IsCompleted, 10f), "no answer to " + path);
        return answer.Result;
    }

    [Fact]
    public void ListViewsAnswersWithTheProfilersThreeViews()
    {
        var views = JsonReader.Deserialize<List<ApeLinkViewDescriptor>>(Get("listviews/run"));

        Assert.Equal(new[] { "LoadTimes/GetReport", "LoadTimes/Toggle", "LoadTimes/ClearReport" }, views.Select(v => v.id));
        Assert.All(views, v => Assert.Equal("views/noSidePanel.js", v.data));
    }

    [Fact]
    public void AQueryWordWithoutAValueIsPassedOverAndTheConsoleKeepsAnswering()
    {
        Assert.Equal(3, JsonReader.Deserialize<List<ApeLinkViewDescriptor>>(Get("listviews/run?verbose")).Count);
        Assert.Equal("ERROR: Unknown request", Get("no/such/command"));
    }

    [Fact]
    public void AnUnknownPathGetsAnError()
    {
        Assert.Equal("ERROR: Unknown request", Get("no/such/command"));
    }
}
