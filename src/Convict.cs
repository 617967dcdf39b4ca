/*
 * Drives a wandering animated convict and marks it captured when clicked or told to. Each physics
 * step it feeds a randomly drifting steering value into the Animator, sometimes hops while
 * walking, and adjusts its capsule collider from animation curves for jump, fall and roll states.
 * Capture zeroes its movement, plays a sound and shows its jail box; the jailbreak controller
 * reads isCaptured to count captures.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
public class Convict : MonoBehaviour {
	public float animSpeed = 1.5f;
	public float lookSmoother = 3f;
	public GameObject jailBox;
	
	public AudioClip capturedAudioClip;
	
	
	private Animator anim;
	
	/// <summary>
	/// Phase fed to the sine that steers the convict; each step it grows by half to one and a half
	/// times the frame time, so the wandering is uneven.
	/// </summary>
	private float randomizedOffset;
	
	private AnimatorStateInfo currentBaseState;
	private AnimatorStateInfo layer2CurrentState;
	
	private CapsuleCollider col;
	
	/// <summary>
	/// Precomputed full-path hashes compared with the Animator's current state each step.
	/// </summary>
	static int idleState = Animator.StringToHash("Base Layer.Idle");
	static int locoState = Animator.StringToHash("Base Layer.Locomotion");
	static int jumpState = Animator.StringToHash("Base Layer.Jump");
	static int jumpDownState = Animator.StringToHash("Base Layer.JumpDown");
	static int fallState = Animator.StringToHash("Base Layer.Fall");
	static int rollState = Animator.StringToHash("Base Layer.Roll");
	static int waveState = Animator.StringToHash("Layer2.Wave");
	
	void Start () {
		Vector3 euler = transform.eulerAngles;
		euler.y = Random.Range(0f, 360f);
		transform.eulerAngles = euler;
		
		isCaptured = false;
		anim = gameObject.GetComponent<Animator>();
		col = gameObject.GetComponent<CapsuleCollider>();
		// A second layer, which holds the wave state, is given full weight only when it exists.
		if(anim.layerCount==2)
			anim.SetLayerWeight(1, 1);
	}

	public bool isCaptured { get; private set; }
	
	void FixedUpdate () {
		randomizedOffset += Time.deltaTime + Random.Range(-Time.deltaTime/2f, Time.deltaTime/2f);
		
        float direction = Mathf.Sin(randomizedOffset);
        float speed = 1;
		
		// Once captured, speed and direction stay at zero, so the convict stops walking.
		if (isCaptured) {
			direction = 0;
			speed = 0;
		}
		
		anim.SetFloat("Speed", speed);
		anim.SetFloat("Direction", direction); 
		anim.speed = animSpeed;
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
		if(anim.layerCount==2)
			layer2CurrentState = anim.GetCurrentAnimatorStateInfo(1);
		
		if (currentBaseState.nameHash == locoState){
			//Jump?
			if(Random.Range(0, 500) == 0 && !isCaptured)
				rigidbody.AddForce(Vector3.up*200);
		}
		
		else if(currentBaseState.nameHash == jumpState)
		{
			if(!anim.IsInTransition(0))
			{
				anim.SetBool("Jump", false);
			}
			
			// Casts straight down from one unit above the feet to find the ground under the jump.
			Ray distRay = new Ray(transform.position + (Vector3.up), -Vector3.up);
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(distRay, out hit))
			{
				if(hit.distance>1.75f)
				{
					// Matches only the root's height to the ground point between 35% and 50% of
					// the jump, ignoring rotation.
					anim.MatchTarget(hit.point, Quaternion.identity, AvatarTarget.Root, new MatchTargetWeightMask(new Vector3(0f, 1f, 0f), 0f), 0.35f, 0.50f);
				}
			}
		}
		
		else if (currentBaseState.nameHash == jumpDownState) {
			// Collider centre and height follow curve values the Animator exposes during these
			// states.
			col.center = new Vector3(0, anim.GetFloat("ColliderY"), 0);
		}
		
		else if(currentBaseState.nameHash == fallState)
		{
			col.height = anim.GetFloat("ColliderHeight");
		}
		
		else if(currentBaseState.nameHash == rollState)
		{
			if(!anim.IsInTransition(0))
			{
				col.center = new Vector3(0, anim.GetFloat("ColliderY"), 0);
			}
		}
		
		else if (currentBaseState.nameHash == idleState) {
			if(Input.GetButtonUp("Jump"))
				anim.SetBool("Wave", true);
		}
		
		if (layer2CurrentState.nameHash == waveState) {
			// Clearing the flag once the wave state is reached keeps the wave from repeating.
			anim.SetBool("Wave", false);
		}
	}
	
	void OnMouseDown () {
		DoCapture();
	}
	
	public void DoCapture () {
		isCaptured = true;
		// The sound plays at the world origin, not at the convict's position.
		AudioSource.PlayClipAtPoint(capturedAudioClip, Vector3.zero);
		jailBox.SetActive(true);
	}
}
