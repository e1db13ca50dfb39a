/*
 * Keeps a UI Text showing the user's coin total, refreshed once at Start and again on every
 * Msg_CoinUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinUpdater : MonoBehaviour {

	Text coin;
	// Use this for initialization
	public void Awake () {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Register("Msg_CoinUpdate", OnCoinChange);
    }
    public void OnDestroy()
    {
        BaseAllSceneSingleton<MSGCenter>.GetInstance().Remove("Msg_CoinUpdate", OnCoinChange);
    }
    void Start () {
		coin = GetComponent<Text> ();
		OnCoinChange (null);
	}

	public void OnCoinChange(object data)
    {
		// N0 groups thousands and drops decimals, so 42000 shows as "42,000" under an English
		// culture.
		coin.text = string.Format("{0:N0}", UserData.GetInstance().GetCoin());
	}
}
