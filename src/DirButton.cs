using UnityEngine;

public class DirButton : MonoBehaviour
{
    public delegate void CallBack(int i);
    public CallBack callBack;
    public int dir = -1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Passes this button's dir to the subscriber; does nothing if none is set.
    /// </summary>
    public void OnDrag()
    {
        if (callBack != null)
        {
            callBack(dir);
        }
    }
}
