/*
 * Holds two process-wide static flags, edition unlocked and IAP initialized, read through
 * properties and written by plain setters with no other effect.
 */
using UnityEngine;

public class EditionManagerInterface : MonoBehaviour
{
   /// <summary>
   /// Unlocked by default until SetUnlocked(false) is called.
   /// </summary>
   private static bool _isUnlockedEdition = true;
    
   private static bool _isIapInitialized = false;

   public static bool isUnlocked
   {
      get { return _isUnlockedEdition; }
   }
   
   public static bool isIapInitialized
   {
      get { return _isIapInitialized; }
   }
   
   public static void SetUnlocked(bool isSetUnlocked)
   {
      _isUnlockedEdition = isSetUnlocked;
   }
   
   public static void SetIapAvailable(bool isSetAvailable)
   {
      _isIapInitialized = isSetAvailable;
   }
}
