/*
 * Fades and removes a skid mark once it has been detached from its parent. A coroutine checks for
 * this once a second. Once it happens, it waits persistTime, then fades the alpha over
 * fadeDuration, then destroys the object.
 */
using System.Collections;
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class SkidTrail : MonoBehaviour
    {
        [SerializeField] private float persistTime;
        [SerializeField] private float fadeDuration;
        private float startAlpha;

        private IEnumerator Start()
        {
            while(true)
            {
                yield return new WaitForSeconds(1);
                if(transform.parent == null)
                {
                    // give it a few seconds, then fade
                    Color startCol = GetComponent<Renderer>().material.color;
                    yield return new WaitForSeconds(persistTime);
                    float t = Time.time;
                    while(Time.time < t + fadeDuration)
                    {
                        // Fraction of the fade done. With fadeDuration 2, at 1 second in, i is
                        // 0.5, so alpha becomes half the start value.
                        float i = Mathf.InverseLerp(t, t + fadeDuration, Time.time);
                        GetComponent<Renderer>().material.color = startCol * new Color(1, 1, 1, 1 - i);
                        yield return null;
                    }
                    Destroy(gameObject);
                }
            }
        }
    }
}
