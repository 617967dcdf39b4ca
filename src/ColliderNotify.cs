/*
 * Forwards this object's collision and trigger callbacks to another GameObject through
 * SendMessage, so a script elsewhere can react to contacts on this collider. Each of the six
 * physics callbacks has its own enable flag, and only collision enter is on by default. Every
 * forwarded call packs this GameObject and the other collider into a ColliderNotifyData and
 * invokes a method named OnRemote plus the event name on the target.
 */
using UnityEngine;

public class ColliderNotify : MonoBehaviour
{
   /// <summary>
   /// Receiver of the messages; when unassigned or destroyed, Unity's object-to-bool test fails and
   /// nothing is sent.
   /// </summary>
   public GameObject objectToNotify;
   public bool notifyOnCollisionEnter = true;
   public bool notifyOnCollisionStay = false;
   public bool notifyOnCollisionExit = false;
   public bool notifyOnTriggerEnter = false;
   public bool notifyOnTriggerStay = false;
   public bool notifyOnTriggerExit = false;
   
   /// <summary>
   /// Payload handed to the receiver's OnRemote methods, telling it which relay fired and what
   /// touched it.
   /// </summary>
   public struct ColliderNotifyData
   {
      public GameObject source;
      public Collider incomingCollider;
   }
   
   void OnCollisionEnter(Collision other)
   {
      if(objectToNotify && notifyOnCollisionEnter)
      {
         ColliderNotifyData d = new ColliderNotifyData();
         d.source = this.gameObject;
         // Collision.collider is the other object's collider, so collision and trigger payloads
         // carry the same kind of value.
         d.incomingCollider = other.collider;
         // DontRequireReceiver lets the target lack this method without an error being raised.
         objectToNotify.SendMessage("OnRemoteCollisionEnter", d, SendMessageOptions.DontRequireReceiver);
      }
   }
   void OnCollisionStay(Collision other)
   {
      if(objectToNotify && notifyOnCollisionStay)
      {
         ColliderNotifyData d = new ColliderNotifyData();
         d.source = this.gameObject;
         d.incomingCollider = other.collider;
         objectToNotify.SendMessage("OnRemoteCollisionStay", d, SendMessageOptions.DontRequireReceiver);
      }
   }
   void OnCollisionExit(Collision other)
   {
      if(objectToNotify && notifyOnCollisionExit)
      {   
         ColliderNotifyData d = new ColliderNotifyData();
         d.source = this.gameObject;
         d.incomingCollider = other.collider;
         objectToNotify.SendMessage("OnRemoteCollisionExit", d, SendMessageOptions.DontRequireReceiver);         
      }
   }
   void OnTriggerEnter(Collider other)
   {
      if(objectToNotify && notifyOnTriggerEnter)
      {
         ColliderNotifyData d = new ColliderNotifyData();
         d.source = this.gameObject;
         d.incomingCollider = other;
         objectToNotify.SendMessage("OnRemoteTriggerEnter", d, SendMessageOptions.DontRequireReceiver);
      }
   }
   void OnTriggerStay(Collider other)
   {
      if(objectToNotify && notifyOnTriggerStay)
      {
         ColliderNotifyData d = new ColliderNotifyData();
         d.source = this.gameObject;
         d.incomingCollider = other;
         objectToNotify.SendMessage("OnRemoteTriggerStay", d, SendMessageOptions.DontRequireReceiver);
      }
   }
   void OnTriggerExit(Collider other)
   {
      if(objectToNotify && notifyOnTriggerExit)
      {
         ColliderNotifyData d = new ColliderNotifyData();
         d.source = this.gameObject;
         d.incomingCollider = other;
         objectToNotify.SendMessage("OnRemoteTriggerExit", d, SendMessageOptions.DontRequireReceiver);         
      }
   }
}
