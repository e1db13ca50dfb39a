/*
 * Holds a settable global current-scene Transform and a scene component exposing its UI root.
 */
using UnityEngine;

public class ManagerScene
{
    public static Transform CurScene { get; set; }
}

public class SceneBase : MonoBehaviour
{
    public Transform UIRoot;
}
