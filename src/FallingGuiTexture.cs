using UnityEngine;

// Drop a GUITexture down to attach to the bottom of the screen

public class FallingGuiTexture : MonoBehaviour
{
    /// <summary>
    /// Units are viewport heights per second squared, since GUITexture positions are in 0..1 screen
    /// space.
    /// </summary>
    const float gravity = -0.98f;//just some factor of time that we chose
    /// <summary>
    /// Strict comparisons mean rectangles that only touch at an edge do not intersect.
    /// </summary>
    public static bool Intersect(Rect a, Rect b)
    {
        //source http://wiki.unity3d.com/index.php?title=RectExtensions
        bool vResult1 = a.x < b.xMax;
        bool vResult2 = a.xMax > b.x;
        bool vResult3 = a.y < b.yMax;
        bool vResult4 = a.yMax > b.y;
        return vResult1 && vResult2 && vResult3 && vResult4;
    }

    bool IntersectsAttachArea()
    {
        // Every object tagged "Attach" must carry a GUITexture. Docked textures retag themselves,
        // so later ones stack on top.
        GameObject[] attachTargets = GameObject.FindGameObjectsWithTag("Attach");
        for (int i = 0; i < attachTargets.Length; i++)
        {
            // Only this texture's screen-rect center is tested, so it docks once its midpoint
            // enters a target.
            if (attachTargets[i].GetComponent<GUITexture>().HitTest(GetComponent<GUITexture>().GetScreenRect().center)) {
                return true;
        }
    }
        return false;
    }

    // free variables
    public float velocity = 0;

    // Update is called once per frame
    void Update()
    {
        if (IntersectsAttachArea())
        {
            // Requires a Button2D on the same object; docking also stops dragging.
            Button2D button = gameObject.GetComponent<Button2D>();
            button.isDragable = false;
            gameObject.tag = "Attach";
            FallingGuiTexture fall = gameObject.GetComponent<FallingGuiTexture>();
            // This is the same component, so falling stops for good unless it is re-enabled.
            fall.enabled = false;
            velocity = 0;
        }
        else
        {
            // Semi-implicit Euler: velocity is updated first and then moves the position.
            velocity += gravity * Time.deltaTime;
            Vector3 position = transform.position;
            position.y += velocity * Time.deltaTime;
            transform.position = position;
        }
    }
}
