// Stand-in for the Unity engine: the built-in components and assets the scripts touch, as plain
// data. Nothing is rendered, no sound is played and no physics is simulated: an audio source only
// keeps its state, an animator only stores the parameters set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        private bool paused;

        public void Play()
        {
            isPlaying = (object)clip != null;
            paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }

        /// <summary>
        /// Does nothing, so isPlaying stays as it was. In Unity the clip plays, and isPlaying is
        /// true while it does.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1;
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) ? (float)value : 0;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && (bool)value;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            // Divides by the whole screen and ignores the camera's viewport rect, which Unity
            // takes into account.
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public Material[] sharedMaterials { get; set; } = new Material[0];

        public Material[] materials
        {
            // Hands back the shared array itself, where Unity's materials getter gives this
            // renderer its own copies of the materials.
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public sealed class Mesh : Object
    {
        public int subMeshCount { get; private set; } = 1;

        /// <summary>Without merging, each combined part becomes one submesh, in order.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Always gives a new shader with the name asked for, where Unity returns null when no
            // shader has that name.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public sealed class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object
    {
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public sealed class BoxCollider : Collider
    {
    }

    /// <summary>What physics hands to OnCollisionEnter; the host makes one with Host.Collide.</summary>
    public class Collision
    {
        internal Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct LayerMask
    {
        private static readonly List<string> layers = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        /// <summary>The built-in layers keep Unity's numbers; the game's own take the next free ones.</summary>
        public static int NameToLayer(string layerName)
        {
            int index = layers.IndexOf(layerName);
            // An unknown name is added as a new layer here, where Unity returns -1.
            if (index < 0 && layers.Count < 32)
            {
                layers.Add(layerName);
                index = layers.Count - 1;
            }
            return index;
        }
    }

    /// <summary>
    /// The game's Android activity (ads, billing, rating, analytics), which can't run here: every
    /// query answers 0, 'not available', and a payment is never made, so it never calls back.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(fieldName);
            }
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
