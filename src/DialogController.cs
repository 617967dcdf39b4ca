/*
 * Plays a scripted conversation: Start spawns each character with a hidden talk bubble above it,
 * and FixedUpdate shows one dialog line at a time in its speaker's bubble. Timing runs off
 * textDisplayStartTime, which both gates the pause before each line and decides when to advance.
 * When the lines run out it either loops or asks SceneTransitionManager to fade to
 * nextSceneToLoad.
 */
using UnityEngine;

public class DialogController : MonoBehaviour {
	[System.Serializable]
	public class Dialog
	{
		public int characterIndex;
		public string text;
		public GameObject objectToActivate;
	};
	
	[System.Serializable]
	public class Character
	{
		public GameObject characterPrefab;
		public Vector3 position;
		public Vector3 rotation;
		public bool oscillate = true;
	};

	public Character[] characters;
	public Dialog[] dialogArray;
   public float textDisplayDuration = 3;
   public float startDelay = 3;
   public bool loopDialog;
   
   public TalkBubble talkBubble;
   public GameObject backgroundPrefab;
   
   public string nextSceneToLoad;

   private int currentDialog;
   private float textDisplayStartTime;
   
	public bool isFinished
	{
		get { return currentDialog >= this.dialogArray.Length; }
	}
	
	void Start ()
	{
      if(backgroundPrefab) Instantiate(backgroundPrefab);
		
		// Instantiate characters
		foreach (Character character in characters)
		{
			// The prefab reference is replaced by the spawned instance, so later lookups by
			// characterIndex reach the scene object.
			character.characterPrefab = Instantiate (character.characterPrefab, character.position, Quaternion.identity) as GameObject;
			character.characterPrefab.transform.eulerAngles = character.rotation;
         
         GameObject bubble = Instantiate(talkBubble.gameObject) as GameObject;
         bubble.transform.position = character.position;
         if(character.characterPrefab.GetComponent<Collider>())
            bubble.transform.position = character.position + new Vector3(0, character.characterPrefab.GetComponent<Collider>().bounds.max.y, 0);
         bubble.transform.parent = character.characterPrefab.transform;
         // FixedUpdate finds the bubble by this exact child name.
         bubble.name = "TalkBubble";
		}
      
		textDisplayStartTime = Time.time;
		
		foreach(Character character in characters)
		   character.characterPrefab.transform.Find("TalkBubble").gameObject.SetActive(false);
	}
	
   void LoadNextScene()
   {
      SceneTransitionManager.StartFadeToNextScreen(nextSceneToLoad, false);
   }
   
	void FixedUpdate()
   {
      // Ensure the intro pause is over
      if(Time.time < this.textDisplayStartTime + this.startDelay)
         return;
         
		// Avoid accessing dialog that is not there
		if (currentDialog >= this.dialogArray.Length)
		{
         if(loopDialog)
            currentDialog = 0;
         else
         {
            LoadNextScene();
            return;   
         }
		}
		
		// Hide existing talk bubbles
		foreach (Character character in characters)
			character.characterPrefab.transform.Find("TalkBubble").gameObject.SetActive(false);
		
		GameObject chara = this.characters[dialogArray[currentDialog].characterIndex].characterPrefab;
		TalkBubble talk = chara.transform.FindChild("TalkBubble").GetComponent<TalkBubble>();
		talk.gameObject.SetActive(true);
		talk.textArray [0] = dialogArray[currentDialog].text;
		
		if(dialogArray[currentDialog].objectToActivate)
		   dialogArray[currentDialog].objectToActivate.SetActive(true);
		
		// Time to update text after a delay
		if (Time.time - this.startDelay > this.textDisplayStartTime + this.textDisplayDuration)
		{
			this.textDisplayStartTime =  Time.time;
			currentDialog++;
		}
	}
   
   public void Skip()
   {
      LoadNextScene();
   }
}
