using System;
using System.IO;
using System.Linq;
using Assets.Core.HyperEngine.Scripts.Meta;
using Assets.Game.Scripts.Entities;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host program's scenes from cleared PlayerPrefs, and feeds it input as
/// the host does. The log (sounds, opened addresses, attribution) is captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string NoServer = "http://127.0.0.1:9/";
    protected readonly StringWriter Output = new StringWriter();
    protected readonly Host Host;

    protected GameTest()
    {
        Console.SetOut(Output);
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Host = new Host(Output);
    }

    public void Dispose() => Engine.Reset();

    /// <summary>Starts with the saved progress that setup gives, and lets the scenes load.</summary>
    protected void Launch(Action<PlayerProgressData> setup = null, string events = NoServer)
    {
        var progress = PlayerProgression.GetPlayerProgress(false);
        setup?.Invoke(progress);
        PlayerProgression.SavePlayerProgress(progress);
        Host.Start(events, 7);
        Host.Wait(2);
    }

    /// <summary>Quits as the player does, then starts again from what was saved.</summary>
    protected void Relaunch()
    {
        Host.Run("quit");
        Launch();
    }

    protected static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    protected static Fish[] FishOf(int group) => UnityEngine.Object.FindObjectsOfType<Fish>().Where(f => !f.isRock && f.Group == group).ToArray();

    protected static PlayerProgressData Saved() => Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerProgressData>(PlayerPrefs.GetString("PlayerProgress"));

    /// <summary>Encircles the targets with a full turn and waits a second.</summary>
    protected void Catch(params Component[] targets)
    {
        Encircle(1, targets);
        Host.Wait(1);
    }

    /// <summary>
    /// Gathers the targets at the centre, moves every other fish and coin far off, and draws that
    /// many turns around the centre.
    /// </summary>
    protected void Encircle(float turn, params Component[] targets)
    {
        var others = UnityEngine.Object.FindObjectsOfType<Fish>().Cast<Component>()
            .Concat(UnityEngine.Object.FindObjectsOfType<CurrencyObject>()).Except(targets).ToList();
        for (int i = 0; i < others.Count; i++)
            others[i].transform.position = new Vector3(i % 2 == 0 ? -4.5f : 4.5f, i % 4 < 2 ? -8.5f : 8.5f);
        for (int i = 0; i < targets.Length; i++)
            targets[i].transform.position = new Vector3((i % 3 - 1) * 0.8f, (i / 3 - 1) * 0.8f);
        DrawLoop(Vector3.zero, 4, 16, turn);
    }

    protected void DrawLoop(Vector3 centre, float radius, int points = 16, float turn = 1)
    {
        var screen = Enumerable.Range(0, points + 1)
            .Select(i => Camera.main.WorldToScreenPoint(centre + new Vector3((float)Math.Cos(2 * Math.PI * turn * i / points), (float)Math.Sin(2 * Math.PI * turn * i / points)) * radius));
        Assert.True(Host.Run("draw " + string.Join(" ", screen.Select(p => $"{p.x:0} {p.y:0}"))));
    }
}

/// <summary>Collects the events that the game posts to a loopback port, decoded from Base64 JSON.</summary>
public sealed class EventSink : IDisposable
{
    readonly System.Net.HttpListener _listener = new System.Net.HttpListener();
    public readonly System.Collections.Concurrent.ConcurrentQueue<Newtonsoft.Json.Linq.JObject> Events = new System.Collections.Concurrent.ConcurrentQueue<Newtonsoft.Json.Linq.JObject>();
    public readonly string Url;

    public EventSink()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((System.Net.IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        System.Threading.Tasks.Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Events.Enqueue(Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(body))));
                context.Response.Close();
            }
        });
    }

    public Newtonsoft.Json.Linq.JObject[] Named(string name) => Events.Where(e => (string)e["event"] == name).ToArray();

    public void Dispose() => _listener.Close();
}
