/*
 * Fades the alpha of this object's GUITexture, GUIText or TextMesh renderer material in a cycle
 * that repeats every flashInterval seconds. Each frame it uses the first of those three components
 * it finds, reads that component's color, changes only the alpha, and writes the color back to the
 * same component.
 */
using UnityEngine;

public class FlashText : MonoBehaviour {
	public bool	flashWhilePaused;
	public bool	softFade = true;
	public float flashInterval = 2;
	
	void Update () {
		float	timer = Time.time % flashInterval;
		// realtimeSinceStartup keeps advancing when Time.timeScale is zero, so the flash continues
		// while the game is paused.
		if( flashWhilePaused )
			timer = Time.realtimeSinceStartup % flashInterval;
			
		TextMesh	text = GetComponent <TextMesh>();
		if( timer > flashInterval / 2f ) {
			Color color = Color.white;
			if( GetComponent<GUITexture>() )	color = GetComponent<GUITexture>().color;
			else if( GetComponent <GUIText>() )	color = GetComponent <GUIText>().color;
			else if( text )						color = text.GetComponent <Renderer>().material.color;
			
			// Second half of the cycle, where alpha falls from 1 to 0. With flashInterval 2 and
			// timer 1.5, alpha is (2 - 1.5) / 2 * 2 = 0.5.
			if( softFade )	color.a = (flashInterval - timer) / flashInterval * 2f;
			else			color.a = 0f;
			if( GetComponent<GUITexture>() )	GetComponent<GUITexture>().color = color;
			else if( GetComponent <GUIText>() )	GetComponent <GUIText>().color = color;
			else if( text )	text.GetComponent <Renderer>().material.color = color;
		}
		else {
			Color color = Color.white;
			if( GetComponent<GUITexture>() )	color = GetComponent<GUITexture>().color;
			else if( GetComponent <GUIText>() )	color = GetComponent <GUIText>().color;
			else if( text )	color = text.GetComponent <Renderer>().material.color;
			
			// First half of the cycle, where alpha rises from 0 toward 1, so the soft fade is
			// continuous across the midpoint.
			if( softFade )	color.a = timer / flashInterval * 2f;
			else			color.a = 1f;
			if( GetComponent<GUITexture>() )	GetComponent<GUITexture>().color = color;
			else if( GetComponent <GUIText>() )	GetComponent <GUIText>().color = color;
			else if( text )						text.GetComponent <Renderer>().material.color = color;
		}
	}
}
