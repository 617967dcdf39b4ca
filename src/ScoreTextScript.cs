using UnityEngine;

public class ScoreTextScript : MonoBehaviour {
	private float startTime;
	public float fadeTime = 1;

	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(0, Time.deltaTime*1, 0);
		// Fades from 1 to 0 over fadeTime seconds: with fadeTime 1, alpha is 0.5 after 0.5s.
		float alpha = 1 - ((Time.time - startTime) / fadeTime);
		
		this.GetComponent<TextMesh>().color = new Color(1,1,1,alpha);
		if (alpha <= 0) {
			Destroy(this.gameObject);
		}
	}
}
