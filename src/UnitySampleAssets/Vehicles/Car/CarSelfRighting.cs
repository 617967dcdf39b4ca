using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
    public class CarSelfRighting : MonoBehaviour
    {
        [SerializeField] private float waitTime = 3f;    // length of time that the object has to be upside-down before it rights itself
        [SerializeField] private float velocityThreshold = 1f;    // a velocity threshold for checking the objects inactivity
        
		private float lastOkTime;

        private void Update()
        {
            // abort if the ground is there or the object is rolling along
            if (transform.up.y > 0 || GetComponent<Rigidbody>().velocity.magnitude > velocityThreshold)
            {
                lastOkTime = Time.time;
            }
            // Rights the car only after it has been upside down and nearly still for more than
            // waitTime seconds.
            if (Time.time > lastOkTime + waitTime)
            {
            	RightCar();
            }
        }

        public void RightCar()
        {
            // Lifting by one unit before resetting rotation keeps the car clear of the ground it
            // lay on.
            transform.position += Vector3.up;
            // LookRotation keeps the heading but sets world up, which clears roll and pitch.
            transform.rotation = Quaternion.LookRotation(transform.forward);
        }
    }
}
