/// <summary>
/// A panel on the layer stack; OnBack is its answer to the back key.
/// </summary>
public interface LayerOderInterface
{
    void OnBack();
}
