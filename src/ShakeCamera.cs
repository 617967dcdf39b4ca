/*
 * Shakes the main camera vertically in 14 steps 0.05 s apart, flipping direction each step and
 * halving after every second one. The moves cancel in pairs.
 */
using System.Collections;
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    public void DoCameraShake()
    {
        StartCoroutine(DoShake());
    }

    private IEnumerator DoShake()
    {
        float currentAmount = 0.3f;
        for (int i = 0; i < 14; i++)
        {
            currentAmount = -currentAmount;
            Camera.main.transform.position += new Vector3(0f, currentAmount, 0f);
            yield return new WaitForSeconds(0.05f);
            if (i % 2 == 1)
            {
                currentAmount /= 2f;
            }
        }
    }
}
