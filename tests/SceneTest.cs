using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Example;
using Facebook.Unity;
using Server;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine, a fresh persistentDataPath and the scenes as the example
// registers them; the server stand-in answers on a free loopback port.
public abstract class SceneTest : IDisposable
{
    protected static readonly GameServer Server = StartServer();
    protected readonly string Persist = Path.Combine(Path.GetTempPath(), "m3test-" + Guid.NewGuid().ToString("N"));

    static GameServer StartServer()
    {
        GameServer server = GameServer.Start(Path.Combine(AppContext.BaseDirectory, "data"));
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        return server;
    }

    protected SceneTest()
    {
        Directory.CreateDirectory(Persist);
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Server.Port);
        FB.GraphFile = Path.Combine(AppContext.BaseDirectory, "graph.json");
        Advertisement.Result = ShowResult.Finished;
        Server.Log.Clear();
        Engine.Reset(Persist);
        Example.Scenes.RegisterAll();
    }

    // Loads a scene as the example does, with the level the board would have reached.
    protected void Load(string scene, int level = 1)
    {
        Example.Scenes.Level = level;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    protected static bool Logged(string part)
    {
        return Engine.Logs.Exists(l => l.Contains(part));
    }

    public void Dispose()
    {
        try { Directory.Delete(Persist, true); } catch (IOException) { }
    }
}
