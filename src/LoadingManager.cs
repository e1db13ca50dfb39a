using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes between views through the loading scene. The scene of each view has the view's name
/// (start, map, shop, game). Assets are kept per view and dropped once that view is left.
/// </summary>
public class LoadingManager : BaseAllSceneSingleton<LoadingManager>
{
    public static string lastView = string.Empty;
    public static string curView = string.Empty;

    private Dictionary<string, Dictionary<string, Object>> viewRes = new Dictionary<string, Dictionary<string, Object>>();

    public override void Awake()
    {
        base.Awake();
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register(Msg.Msg_GoTo, OnGoTo);
    }

    void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove(Msg.Msg_GoTo, OnGoTo);
    }

    private void OnGoTo(object data)
    {
        ToStartLoad((string)data);
    }

    public static void ToStartLoad(string view)
    {
        lastView = curView;
        curView = view;
        SceneManager.LoadScene("loading");
    }

    /// <summary>
    /// Called by the loading scene. Assets load on demand, so the next view is ready at once.
    /// </summary>
    public void StartLoad()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().RunListener(Msg.Msg_LoadDone, curView);
    }

    public Object GetObject(string path)
    {
        Dictionary<string, Object> res;
        if (!viewRes.TryGetValue(curView, out res))
        {
            res = new Dictionary<string, Object>();
            viewRes[curView] = res;
        }
        Object obj;
        if (!res.TryGetValue(path, out obj))
        {
            obj = Resources.Load(path);
            res[path] = obj;
        }
        return obj;
    }

    public void UnLoadLastViewRes()
    {
        if (lastView != curView && viewRes.Remove(lastView))
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
