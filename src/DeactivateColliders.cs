/*
 * Disables any GameObject colliding with this one whose name contains an entry of targetNames, or
 * every colliding object when the list is empty.
 */
using UnityEngine;

public class DeactivateColliders : MonoBehaviour
{
   public string[] targetNames;
   
   void OnCollisionEnter(Collision collision)
	{
      if(targetNames.Length == 0)
      {
         collision.gameObject.SetActive(false);
         Debug.Log("DeactivateColliders: " + collision.gameObject.name);
      }
      
      // A name that contains two entries is deactivated and logged twice.
      foreach(string name in targetNames)
      {
         if(collision.gameObject.name.Contains(name))
         {
            collision.gameObject.SetActive(false);
            Debug.Log("DeactivateColliders: " + collision.gameObject.name);
         }
      }
	}
}
