/*
 * Builds, on first request, one hidden GameObject that survives scene loads and carries this
 * component plus an AudioSource; SoundManager takes that source as its background-music channel.
 * GetAudioSource triggers the same creation, so the source is in place before it is returned. The
 * lifecycle methods are empty. BgmName holds a track name that SoundManager's PLAY_BGM handler
 * compares against before it switches clips.
 */
using UnityEngine;


public class BGMPlayer : MonoBehaviour
{
    private string bgmName = string.Empty;
    public string BgmName
    {
        get { return bgmName; }
        set { bgmName = value; }
    }

	private static BGMPlayer _instance = null;
    private static AudioSource _source;

    public static BGMPlayer GetInstance()
    {
        if (_instance == null)
        {
            GameObject bgmGo = new GameObject();
            GameObject.DontDestroyOnLoad(bgmGo);
            _instance = bgmGo.AddComponent<BGMPlayer>();
            _source = bgmGo.AddComponent<AudioSource>();
            bgmGo.name = _instance.GetType().Name;
            bgmGo.hideFlags = HideFlags.HideInHierarchy;
        }
        return _instance;
    }

    public static AudioSource GetAudioSource()
    {
        if (_instance == null)
            GetInstance();
        return _source;
    }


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
}
