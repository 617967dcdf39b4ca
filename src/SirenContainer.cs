/*
 * Spins each siren light about its local Y axis and flashes the lights alternately. Even-indexed
 * lights are off during the first half of every second while odd ones are on, and then they swap.
 */
using UnityEngine;

public class SirenContainer : MonoBehaviour 
{
	public GameObject[] sirenLights;
	float rotationRate = 1.31f;

	void Start () 
    {
		
	}
	
	void Update () 
    {
		for (int i = 0; i < sirenLights.Length; i++)
        {
			GameObject sirenLight = sirenLights[i];

            //rotate siren
			Vector3 euler = sirenLight.transform.localEulerAngles;
			// A rate of 1.31 gives 471.6 degrees per second, scaled by frame time.
			euler.y += 360.0f * rotationRate * Time.deltaTime;
			sirenLight.transform.localEulerAngles = euler;
	
            //flash lights
			if (((Time.time*1000) % 1000) < 500)
            {
				if (i%2==0)
					sirenLight.GetComponent<Light>().enabled = false;
				else
					sirenLight.GetComponent<Light>().enabled = true;
			}
            else
            {
				if (i%2==0)
					sirenLight.GetComponent<Light>().enabled = true;
				else
					sirenLight.GetComponent<Light>().enabled = false;
			}
		}
	}
}
