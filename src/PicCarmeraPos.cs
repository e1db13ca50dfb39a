using UnityEngine;

public class PicCarmeraPos : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float dis = GameConfig.GetInstance().config.JianBaDistance;
		// Placed 1.72 short of JianBaDistance minus PreLen along z.
		float z = dis - GameConfig.PreLen - 1.72f;
		transform.position = new Vector3(3.9f,1.43f,z);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
