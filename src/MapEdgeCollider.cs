/*
 * Times how long the player's car stays inside this trigger, shows a countdown, and once
 * resetDuration is reached resets the player every physics step until the car leaves.
 * OnTriggerStay sets the flag and FixedUpdate uses it and then clears it.
 */
using UnityEngine;

public class MapEdgeCollider : MonoBehaviour
{
	bool inCollider;
	float inColliderTimer;
	public float resetDuration = 10;

	public TextMesh atMapEdgeText;

	void FixedUpdate()
	{
		if(inCollider)
		{
			inColliderTimer += Time.deltaTime;
		}
		else
		{
			if(inColliderTimer > 0)
			{
				atMapEdgeText.gameObject.SetActive(false);
			}
			inColliderTimer = 0;
		}
		
		inCollider = false;

		if(inColliderTimer > 0)
		{
			float timeLeft = resetDuration - inColliderTimer;
			atMapEdgeText.text = "Leaving Map - Turn Around!\n";
			atMapEdgeText.text += "Reset in: "+timeLeft.ToString("0.00");
			atMapEdgeText.gameObject.SetActive(true);

			if(inColliderTimer >= resetDuration)
			{
				CarLoader.playerGameObject.GetComponent<CarPlayerController>().DoPlayerReset();
			}
		}
	}

	void OnTriggerStay (Collider collider)
	{
		if(collider.attachedRigidbody && collider.attachedRigidbody.tag == "Player")
		{
			collider.attachedRigidbody.gameObject.GetComponent<CarPlayerController>().offmap = true;
			inCollider = true;
		}
	}
}
