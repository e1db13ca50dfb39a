// Stand-in for the Unity engine: scene loading and WWW. A scene load takes effect at the end of the
// frame: every object not kept by DontDestroyOnLoad is destroyed, the scene becomes the active one
// and sceneLoaded is raised, where the host creates that scene's objects.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }
    }

    public static class SceneManager
    {
        private static Scene active = new Scene(string.Empty);

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        internal static void Activate(string sceneName)
        {
            active = new Scene(sceneName);
            if (sceneLoaded != null)
            {
                sceneLoaded(active, LoadSceneMode.Single);
            }
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The scripts import this namespace but call none of its members.</summary>
    public static class UnityWebRequest
    {
    }
}

namespace UnityEngine
{
    /// <summary>
    /// A download: a real HTTP GET on a worker thread for http(s) addresses, a file read for a file
    /// address or path. A coroutine that yields it waits until it is done.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private volatile bool done;
        private byte[] data;
        private string failure;

        public WWW(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                Task.Run(() => Download(url));
            }
            else
            {
                try
                {
                    data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
            }
        }

        private async Task Download(string address)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(address))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        data = body;
                    }
                    else
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        public bool isDone
        {
            get { return done; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return done && data != null ? data : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public void Dispose()
        {
        }
    }
}
