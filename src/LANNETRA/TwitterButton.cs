/*
 * On click, opens a fixed Twitter profile, then unlocks and uses the linked store item.
 */
using UnityEngine;

namespace LANNETRA
{
    public class TwitterButton : MonoBehaviour
    {
        public StoreItemElement storeItemElement;

        public void OnClicked()
        {
            SocialUtility.OpenTwitterProfile("exampleprofile");
            storeItemElement.UnlockItem();
            storeItemElement.UseItem();
        }
    }
}
