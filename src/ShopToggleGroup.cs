using UnityEngine;
using UnityEngine.UI;

public class ShopToggleGroup : MonoBehaviour {

	public System.Collections.Generic.List<Toggle> toggles = new System.Collections.Generic.List<Toggle>();

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void RefreshToggle(int index)
	{
		int n = toggles.Count;
		for (int i = 0; i < n; i++) {
			// index is 1-based, so index 1 selects toggles[0]; any out-of-range index turns every
			// toggle off.
			if (index - 1 == i) {
				toggles[i].isOn = true;
			}
			else {
				toggles[i].isOn = false;
			}
		}
	}
}
