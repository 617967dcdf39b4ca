using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

namespace UnitySampleAssets.Vehicles.Car
{
    [RequireComponent(typeof (CarController))]
    public class CarUserControl : MonoBehaviour
    {
        private CarController car; // the car controller we want to use

        private void Awake()
        {
            // get the car controller
            car = GetComponent<CarController>();
        }

        /// <summary>
        /// Input goes straight to the car each physics step with no smoothing, unlike
        /// CarPlayerController.
        /// </summary>
        private void FixedUpdate()
        {
            // pass the input to the car!
            float h = CrossPlatformInputManager.GetAxis("Horizontal");
            float v = CrossPlatformInputManager.GetAxis("Vertical");
            car.Move(h, v);
        }
    }
}
