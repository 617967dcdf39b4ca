/*
 * Scrolls the renderer's main texture offset by scrollSpeed per second. It applies the offset only
 * after at least a twentieth of a second has built up.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    public Vector2 scrollSpeed;

    private Vector2 currentOffset;

    private float totalUpdateDelta;

    private float updateInterval = 1f / 20f;

    private void Start()
    {
    }

    private void Update()
    {
        totalUpdateDelta += Time.deltaTime;
        if (totalUpdateDelta >= updateInterval)
        {
            currentOffset += scrollSpeed * totalUpdateDelta;
            // % keeps the sign, so each axis stays within (-1, 1).
            currentOffset.x %= 1f;
            currentOffset.y %= 1f;
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentOffset);
            totalUpdateDelta = 0;
        }
    }
}
