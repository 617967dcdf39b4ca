/*
 * Pans the menu camera over the ground from the horizontal and vertical input axes after Start
 * sets a fixed tilt, keeping its height unchanged.
 */
using UnityEngine;

//メニューSceneのカメラを操作するスクリプト

public class CameraController : MonoBehaviour {
	
	public float speedX = 5f;
	public float speedY = 5f;
	public Vector3 standardRotation = new Vector3(45f, 45f, 0f);
	
	void Start () {
		//角度調整
		transform.eulerAngles = standardRotation;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		MoveCamera();
	}
	
	void MoveCamera(){
		float sy = this.transform.position.y;
		this.transform.Translate(new Vector3(speedX * Input.GetAxis("Horizontal"), 0f, speedY * Input.GetAxis("Vertical")), Space.World);
		// Puts back the height read before the move, so panning never changes the camera's
		// altitude.
		this.transform.position = new Vector3(this.transform.position.x, sy, this.transform.position.z);
	}
}
