/*
 * Draws credits-style lines with the immediate-mode GUI, scrolling them horizontally or vertically
 * over a virtual canvas 1280 units wide. Each OnGUI pass rescales the GUI matrix and advances a
 * shared offset on repaint. It then places every line one fixed spacing apart, with an optional
 * fade, colour cycle and drop shadow.
 */
using UnityEngine;

public class ScrollingText : MonoBehaviour
{
    public enum ScrollMode
    {
        Horizontal = 0,
        Vertical = 1
    }

    public ScrollMode scrollMode;
    private float virtualWidth = 1280f;
    private float virtualHeight = 720f;
    public string[] textArray;
    public float startingOffset;
    public Font creditsFont;
    public float speed = 100f;
    public int spaceBetweenTextBlocks = 800;
    public bool cycleColor = true;
    public bool shadow;
    public float location;
    public float fadeOutLocationStart;
    public float fadeOutLocationEnd;

    private void OnGUI()
    {
        // Height follows the screen aspect so both axes scale equally; e.g. 1920x1080 gives 720.
        virtualHeight = (float)Screen.height / (float)Screen.width * virtualWidth;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3((float)Screen.width / virtualWidth, (float)Screen.height / virtualHeight, 1f));
        GUIStyle creditsStyle = new GUIStyle();
        creditsStyle.font = creditsFont;
        // OnGUI runs for several events a frame; the offset moves on the repaint alone.
        if (Event.current.type == EventType.Repaint)
            startingOffset += Time.deltaTime * speed;
        // The scroll restarts once the whole list plus two spacings has passed; with 3 lines and
        // spacing 800 that is past 4000.
        if (startingOffset > (textArray.Length + 2) * spaceBetweenTextBlocks)
        {
            startingOffset = 0f;
        }
        for (int i = 0; i < textArray.Length; i++)
        {
            GUIStyle labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.alignment = TextAnchor.MiddleCenter;
            // Index from the end, so textArray[0] gets the largest distance and leads the scroll.
            GUIContent textContent = new GUIContent(textArray[textArray.Length - i - 1]);
            Vector2 textSize = GUI.skin.label.CalcSize(textContent);
            // With 3 lines, spacing 800 and offset 0, i = 2 sits at -800, still off screen.
            float scrollDistance = textArray.Length * -spaceBetweenTextBlocks + (i * spaceBetweenTextBlocks + startingOffset);
            GUI.skin.font = creditsFont;
            float a = 1f;
            if (fadeOutLocationStart != 0f)
            {
                float screenLength;
                if (scrollMode == ScrollMode.Horizontal)
                {
                    screenLength = virtualWidth;
                }
                else
                {
                    screenLength = virtualHeight;
                }
                float screenFraction = scrollDistance / screenLength;
                if (screenFraction >= fadeOutLocationEnd)
                {
                    a = 0f;
                }
                else if (screenFraction > fadeOutLocationStart)
                {
                    // Alpha falls linearly from 1 to 0 between the two fractions; start 0.5, end
                    // 0.75 and fraction 0.625 give 0.5. A zero start disables fading.
                    float fadeRange = fadeOutLocationEnd - fadeOutLocationStart;
                    a = 1f - (screenFraction - fadeOutLocationStart) / fadeRange;
                }
            }
            float g = 1f;
            float b = 1f;
            if (cycleColor)
            {
                // Degrees times PI/180 is radians, so green completes a sine period every fifth of
                // the virtual width.
                g = Mathf.Sin(10f * (scrollDistance / virtualWidth) * 180f * (Mathf.PI / 180f));
                b = 0f;
            }
            GUI.color = new Color(1f, g, b, a);
            if (scrollMode == ScrollMode.Horizontal)
            {
                Rect rect = new Rect(virtualWidth - scrollDistance - textSize.x / 2f, virtualHeight * location - textSize.y / 2f, textSize.x, textSize.y);
                if (shadow)
                {
                    Color color = GUI.color;
                    // The shadow is the label in black at the same alpha, 2 units right and down;
                    // the later -4 leaves the main label 2 units up-left.
                    rect.x += 2f;
                    rect.y += 2f;
                    GUI.color = new Color(0f, 0f, 0f, GUI.color.a);
                    GUI.Label(rect, textArray[textArray.Length - i - 1], labelStyle);
                    rect.x -= 4f;
                    rect.y -= 4f;
                    GUI.color = color;
                }
                GUI.Label(rect, textArray[textArray.Length - i - 1], labelStyle);
            }
            else
            {
                // Vertical mode centres on location times the width and rises from the bottom as
                // distance grows.
                Rect position = new Rect(virtualWidth * location - textSize.x / 2f, virtualHeight - scrollDistance - textSize.y / 2f, textSize.x, textSize.y);
                if (shadow)
                {
                    Color color = GUI.color;
                    position.x += 2f;
                    position.y += 2f;
                    GUI.color = new Color(0f, 0f, 0f, GUI.color.a);
                    GUI.Label(position, textArray[textArray.Length - i - 1], labelStyle);
                    position.x -= 4f;
                    position.y -= 4f;
                    GUI.color = color;
                }
                GUI.Label(position, textArray[textArray.Length - i - 1], labelStyle);
            }
        }
    }
}
