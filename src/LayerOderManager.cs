using System.Collections.Generic;

/// <summary>
/// Stack of open panels: each pushes itself in Start and removes itself in OnDestroy. The back key
/// (Msg_KeyBack) goes to the panel pushed last.
/// </summary>
public class LayerOderManager
{
    private static LayerOderManager _instance;
    private List<LayerOderInterface> layers = new List<LayerOderInterface>();

    public static LayerOderManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LayerOderManager();
            BaseAllSceneSingleton<MSGCenter>.GetInstance().Register(Msg.Msg_KeyBack, _instance.OnKeyBack);
        }
        return _instance;
    }

    public void Push(LayerOderInterface layer)
    {
        layers.Remove(layer);
        layers.Add(layer);
    }

    public void Remove(LayerOderInterface layer)
    {
        layers.Remove(layer);
    }

    private void OnKeyBack(object data)
    {
        if (layers.Count > 0)
        {
            layers[layers.Count - 1].OnBack();
        }
    }
}
