/*
 * Activates the next GameObject in the array and deactivates the rest, wrapping from last to
 * first, and shows the active object's name in a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitchCV : MonoBehaviour
{
    public GameObject[] objects;
    private int currentActiveObject;
    public Text text;

    void OnEnable()
    {
        text.text = objects[currentActiveObject].name;
    }

    public void NextCamera()
    {
        // With three objects, index 2 wraps back to 0.
        var nextActiveObject = currentActiveObject + 1 >= objects.Length ? 0 : currentActiveObject + 1;

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextActiveObject);
        }

        currentActiveObject = nextActiveObject;
        text.text = objects[currentActiveObject].name;
    }
}
