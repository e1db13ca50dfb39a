/*
 * Applies the sort order once at Start. A UI object gets or adds its own Canvas; any other object
 * sets the order on its own and all child Renderers.
 */
using UnityEngine;

public class AutoDeth : MonoBehaviour {
    public int order;
    public bool isUI = true;

    void Start () { 
        if (isUI) {
        Canvas c = GetComponent<Canvas>();
        if (c == null)
        {
            c = gameObject.AddComponent<Canvas>();
        }
        // A nested Canvas without overrideSorting takes its parent's order and ignores
        // sortingOrder.
        c.overrideSorting = true;
        c.sortingOrder = order;
        }
        else {
            Renderer[] rs = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rs) {
                r.sortingOrder = order;
                
            }
        }
    }    
}
