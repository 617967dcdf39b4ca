/*
 * Moves the object each frame along its own up axis, from its starting local position, by the
 * wheel's suspensionSpringPos.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class Suspension : MonoBehaviour
    {
        public Wheel wheel;

        private Vector3 originalPosition;

        private void Start()
        {
            originalPosition = transform.localPosition;
        }

        private void Update()
        {
            transform.localPosition = originalPosition + wheel.suspensionSpringPos * transform.up;
        }
    }
}
