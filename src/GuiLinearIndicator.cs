/*
 * Draws a texture as a partly filled bar in immediate-mode GUI, showing the fraction
 * percentageToDraw along the chosen direction. OnGUI opens a clipping group sized to the visible
 * part, then draws the full texture inside it, shifted so that the wanted portion falls within the
 * group. Sizes and offsets are scaled against a reference of 1280 pixels wide or 800 pixels high.
 */
using UnityEngine;

public class GuiLinearIndicator : MonoBehaviour 
{
	public enum IndicatorDirection
	{
		LeftToRight,
		RightToLeft,
		TopToBottom,
		BottomToTop
	}
	
	// Properties
	
	public IndicatorDirection 	direction = IndicatorDirection.LeftToRight;	
	public Texture 				indicatorTexture;
	public float 				offsetX = 0f;
	public float 				offsetY = 0f;
	public float 				percentageToDraw = 1.0f;
	public Color 				color = new Color(1f, 1f, 1f, 1f);
	public float 				textureScale = 0.25f;
	public bool					scaleToScreenWidth = true;
	
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	void OnGUI() 
	{
		// Clamp percentage so that it can never be greater than 100%
		percentageToDraw = Mathf.Clamp(percentageToDraw, 0.0f, 1.0f);
		// Example: on a 1920-wide screen the scale is 1.5, so textureScale 0.25 becomes 0.375, and
		// a 512-wide texture renders 192 wide.
		float scale;
		if ( scaleToScreenWidth )
			scale = 1f * Screen.width / 1280;
		else
			scale = 1f * Screen.height / 800;
		float textureScaleScaled = textureScale * scale;
		
		float scaledOffsetX = offsetX * scale;
		float scaledOffsetY = offsetY * scale;
		
		float renderWidth = indicatorTexture.width * textureScaleScaled;
		float renderHeight = indicatorTexture.height * textureScaleScaled;
		
		if (direction == IndicatorDirection.LeftToRight)
		{
			GUI.BeginGroup(new Rect(scaledOffsetX, 
				scaledOffsetY,
				percentageToDraw * renderWidth,
				renderHeight));
		}
		else if (direction == IndicatorDirection.RightToLeft)
		{
			// The group starts where the visible part begins, so the bar shrinks toward its right
			// end. With percentage 0.25 and renderWidth 200, the group is shifted right by 150 and
			// is 50 wide.
			GUI.BeginGroup(new Rect(scaledOffsetX + (1.0f - percentageToDraw) * renderWidth,
				scaledOffsetY,
				percentageToDraw * renderWidth,
				renderHeight));
		}
		else if (direction == IndicatorDirection.TopToBottom)
		{
			GUI.BeginGroup(new Rect(scaledOffsetX,
				scaledOffsetY,
				renderWidth,
				percentageToDraw * renderHeight));	
		}
		else if (direction == IndicatorDirection.BottomToTop)
		{
			// The group's top edge moves down by the hidden fraction of the height.
			GUI.BeginGroup(new Rect(scaledOffsetX,
				scaledOffsetY + (1.0f - percentageToDraw) * renderHeight,
				renderWidth,
				renderHeight));	
		}
		
		// GUI.color tints the texture drawn next, and it is not reset within this method.
		GUI.color = color;
		
		if (direction == IndicatorDirection.LeftToRight)
		{
			GUI.DrawTexture(new Rect(0, 0, renderWidth, renderHeight), indicatorTexture);	
		}
		else if (direction == IndicatorDirection.RightToLeft)
		{
			// A negative x moves the texture left inside the group, so that its right end lines up
			// with the clip. With 0.25 and 200, x is -150 and the last 50 pixels show.
			GUI.DrawTexture(new Rect(-(1.0f - percentageToDraw) * renderWidth, 0, renderWidth, renderHeight), indicatorTexture);	
		}
		else if (direction == IndicatorDirection.TopToBottom)
		{
			GUI.DrawTexture(new Rect(0, 0, renderWidth, renderHeight), indicatorTexture);	
		}
		else if (direction == IndicatorDirection.BottomToTop)
		{
			// Shifts the texture up by the hidden fraction, so that its lower portion aligns with
			// the group's top.
			GUI.DrawTexture(new Rect(0, -(1.0f - percentageToDraw) * renderHeight, renderWidth, renderHeight), indicatorTexture);	
		}
				
		// Closes the group opened by whichever BeginGroup branch ran. Every enum value opens
		// exactly one group, so the calls stay balanced.
		GUI.EndGroup();

	}
	
	
}
