/*
 * Uses the same pattern as BGMPlayer: a hidden GameObject, created on first call, that survives
 * scene loads. Here its AudioSource is the channel SoundManager plays sound effects through. The
 * component's own methods do nothing; only the static instance and source matter. GetAudioSource
 * creates both when they do not exist yet.
 */
using UnityEngine;

public class EffectPlayer : MonoBehaviour
{
    private static EffectPlayer _instance = null;
    private static AudioSource _source;

    public virtual void Awake()
    {

    }

    // Use this for initialization
    public virtual void Start()
    {

    }

    // Update is called once per frame
    public virtual void Update()
    {

    }

    void OnDestroy()
    {

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    public static EffectPlayer GetInstance()
    {
        if (_instance == null)
        {
            GameObject effGo = new GameObject();
            GameObject.DontDestroyOnLoad(effGo);
            _instance = effGo.AddComponent<EffectPlayer>();
            _source = effGo.AddComponent<AudioSource>();
            effGo.name = _instance.GetType().Name;
            effGo.hideFlags = HideFlags.HideInHierarchy;
        }
        return _instance;
    }

    public static AudioSource GetAudioSource()
    {
        if (_instance == null)
            GetInstance();
        return _source;
    }
}
