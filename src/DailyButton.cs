/*
 * Shows one day slot in one of three looks and sets its reward label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyButton : MonoBehaviour {
	public GameObject CurDay;
	public Button Collect;
	public Image Coin;
	public Text CoinNum;
	public int day;

	void Start() {
	}

	void Update () {
	}

	public void CanSignDay() {
		CurDay.SetActive(true);
		Coin.color = new Color(1, 1, 1, 1);
		Collect.interactable = true;
	}
	public void SignedDay() {
		CurDay.SetActive(false);
		// Signed and unavailable days look the same: greyed coin, no highlight, button disabled.
		Coin.color = new Color(0.4f, 0.4f, 0.4f, 1);
		Collect.interactable = false;
	}
	public void CannotSignDay() {
		CurDay.SetActive(false);
		Coin.color = new Color(0.4f, 0.4f, 0.4f, 1);
		Collect.interactable = false;
	}

	public void InitCoin(int coin){
		// For coin 50 the label reads +50.
		CoinNum.text = "+"+coin.ToString();
	}
}
