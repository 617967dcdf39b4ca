/*
 * Copies the parent's GUIText or TextMesh text onto this object's matching component, on enable
 * and every LateUpdate.
 */
using UnityEngine;

public class ShadowText : MonoBehaviour
{
    private void LateUpdate()
    {
        UpdateText();
    }

    private void OnEnable()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        if (GetComponent<GUIText>() && transform.parent && transform.parent.gameObject.GetComponent<GUIText>())
        {
            GetComponent<GUIText>().text = transform.parent.gameObject.GetComponent<GUIText>().text;
        }
        else if (GetComponent<TextMesh>() && transform.parent && transform.parent.gameObject.GetComponent<TextMesh>())
        {
            // Copies on a TextMesh are tinted black when the material has a _Color property.
            if (GetComponent<Renderer>().material.HasProperty("_Color"))
            {
                GetComponent<Renderer>().material.SetColor("_Color", Color.black);
            }
            GetComponent<TextMesh>().text = transform.parent.gameObject.GetComponent<TextMesh>().text;
        }
        else
        {
            // Without a matching pair the object logs an error and deactivates itself, which also
            // ends the LateUpdate calls.
            Debug.LogError("ShadowText for object " + name + " did not find a guitext, textmesh, or equipped parent!");
            gameObject.SetActive(false);
        }
    }
}
