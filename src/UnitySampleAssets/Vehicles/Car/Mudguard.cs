/*
 * Keeps a mudguard attached to its wheel, following the wheel model's position and the car's
 * steering yaw but not the wheel's spin.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class Mudguard : MonoBehaviour
    {
        public Wheel wheel;
        private Quaternion originalRotation;
        private Vector3 offset;


        // Use this for initialization
        private void Start()
        {
            originalRotation = transform.localRotation;
            offset = transform.position - wheel.wheelModel.transform.position;
        }
        

        // Update is called once per frame
        private void Update()
        {
            transform.localRotation = originalRotation*Quaternion.Euler(0, wheel.car.CurrentSteerAngle, 0);
            // The offset captured in Start is in world space, so it is reused unrotated.
            transform.position = wheel.wheelModel.transform.position + offset;
        }
    }
}
