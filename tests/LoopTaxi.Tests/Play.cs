using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game through the host, as a player gives it: a fresh data folder, a seeded Random.
public sealed class Play : IDisposable
{
    static readonly string server = StartServer();
    public readonly StringWriter output = new StringWriter();
    public readonly StringWriter log = new StringWriter();
    public Host host;
    readonly int seed;
    readonly string data = Path.Combine(Path.GetTempPath(), "looptaxi-" + Guid.NewGuid());

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string StartServer()
    {
        int port = FreePort();
        new SyncServer.Server(port).Start();
        return "http://127.0.0.1:" + port;
    }

    public Play(int seed = 1, bool online = true, Action<Play> before = null)
    {
        Environment.SetEnvironmentVariable("UNITY_WWW_BASE", online ? server : "http://127.0.0.1:" + FreePort());
        this.seed = seed;
        host = new Host(data, seed, output, log);
        before?.Invoke(this);
        Do("wait 1");
    }

    // The app starts again on the same data folder.
    public Play Relaunch()
    {
        host = new Host(data, seed, output, log);
        return Do("wait 1");
    }

    public Play Do(params string[] lines)
    {
        foreach (string line in lines) host.Execute(line);
        return this;
    }

    public Play Home() { return Do("call NetworkManager Close"); }
    public GameObject Find(string path) { return host.Find(path); }
    public string Text(string path) { return Find(path).GetComponent<Text>().text; }
    public bool Active(string path) { return Find(path).activeInHierarchy; }
    public string Popup(string path) { return Find(path).GetComponent<Animator>().lastPlayed; }
    public string Message { get { return Popup("MenuGUI/Popups/MessageBox") == "PopupOpen" ? Text("MenuGUI/Popups/MessageBox/Popup/Text") : null; } }

    // Starts a round on the map, as the maps page does, and hides the tutorial.
    public Play Round(string map = "City")
    {
        MenuManager.ins.PlayGame(Enum.Parse<Maps>(map));
        Do("wait 0.1");
        if (Active("MenuGUI/Tutorial")) Do("call MenuManager BtnHideTutorial");
        return this;
    }

    // A careful player: taps gas at a stop only when the lane ahead is clear, until the condition holds.
    public Play Drive(Func<bool> until, float seconds = 90f)
    {
        for (float start = Time.time; !until() && !MainManager.gameEnded && Time.time - start < seconds;)
        {
            CarController car = CarController.ins;
            if (!car.driving && Clear(car)) Do("call MenuManager BtnGasDown", "call MenuManager BtnGasUp");
            else Do("wait 0.05");
        }
        return this;
    }

    static bool Clear(CarController car)
    {
        if (car.currentLane < 0) return true;
        RoadLane lane = GameManager.ins.lanes[car.currentLane];
        float x = car.transform.position.x;
        var cars = UnityEngine.Object.FindObjectsOfType<TrafficCar>().Where(t => t.lane == lane).Select(t => (t.transform, t.driving, t.speed))
            .Concat(UnityEngine.Object.FindObjectsOfType<SpeedyCar>().Where(s => s.lane == lane).Select(s => (s.transform, s.driving, s.speed)));
        return cars.All(t => { float ahead = (x - t.transform.position.x) * (lane.rightToLeft ? -1 : 1); return ahead < -3f || ahead > (t.driving ? t.speed * 0.6f + 4f : 3f); });
    }

    public void Dispose()
    {
        try { Assert.Empty(Engine.exceptions); }
        finally { Directory.Delete(data, true); }
    }
}
