/*
 * Shop version of the Facebook button. Start replaces the base Start without calling it. It hooks
 * the Button's click to open the configured Facebook page and then unlock and use the linked store
 * item, and it logs an error when no id is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANNETRA
{
    [RequireComponent(typeof(Button))]
    public class ShopFacebookButton : FacebookButton
    {
        [Header("Item paramters")]
        public StoreItemElement storeItemElement;

        protected override void Start()
        {
            Button = GetComponent<Button>();
            if (Button != null)
            {
                Button.onClick.AddListener(OnClicked);
            }

            if (string.IsNullOrEmpty(facebookId))
                Debug.LogErrorFormat("You must provide an Fadebook Id on {0}", name);
        }

        void OnClicked()
        {
            SocialUtility.OpenFacebookPage(facebookId, facebookPage);
            storeItemElement.UnlockItem();
            storeItemElement.UseItem();
        }
    }
}
