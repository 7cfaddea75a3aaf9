/*
 * Applies the selected store item with UseItem(true) and returns to the start scene;
 * CurrentStoreItemElement has to be assigned before OnClicked runs.
 */
namespace LANNETRA
{
    using MobileNativeDialogs;

    using UnityEngine;
    using UnityEngine.UI;
    using Welsaro.Core;

    using JetBrains.Annotations;

    public class PlayButton : MonoBehaviour
    {
        public StoreItemElement CurrentStoreItemElement { get; set; }

        [UsedImplicitly]
        public void OnClicked()
        {
            CurrentStoreItemElement.UseItem(true);

            MainMenuController.Instance.ShowSceneStart();
        }
    }
}
