/*
 * Keeps one persistent instance of component T across scene loads. Awake claims the static slot
 * for the first instance and destroys any later duplicate. GetInstance returns that instance, or,
 * when none exists yet, adds a new T to a fresh GameObject that is hidden from the hierarchy and
 * not saved.
 */
using UnityEngine;

public class BaseAllSceneSingleton<T> : MonoBehaviour where T:Component
{
    static T _instance;

    public virtual void Awake()
    {
        //由于所有scene的GameObject都要保存，所以DontDestroyOnLoad
        //也因为每个scene下的DontDestroOnLoad，每个场景都会创建这个gameObject的副本，因此需要判断，保证仅有一个副本存在
        if (_instance == null)
        {
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static T GetInstance()
    {
        if (_instance == null)
        {
            GameObject gameObject = new GameObject();
            _instance = gameObject.AddComponent<T>();
            gameObject.name = _instance.GetType().Name;
            gameObject.hideFlags = HideFlags.DontSave;
            gameObject.hideFlags |= HideFlags.HideInHierarchy;
        }
        return _instance;
    }
}
