/*
 * Builds one button per level when the scene starts: MaxLevelNumber copies of the LevelButton
 * template are created, labelled, wired to a shared click handler and placed under this object.
 */
namespace LANNETRA
{
	using Welsaro.Core;


	using UnityEngine;
	using UnityEngine.UI;

	public class LevelSelectDebugGrid : MonoBehaviour
	{
		public GameObject LevelButton;
		public int MaxLevelNumber = 4;

		private void Start()
		{
			for (int i = 0; i < this.MaxLevelNumber; i++)
			{
				int levelNumber = i;
				GameObject newLevelButton = Object.Instantiate<GameObject>(this.LevelButton);
				Text levelText = newLevelButton.transform.FindChild("Text").GetComponent<Text>();

				// Labels are 1-based, so i = 0 gives "1" and MaxLevelNumber = 4 gives "1" to "4".
				string tmpName = (levelNumber + 1).ToString();

				newLevelButton.name = tmpName;
				levelText.text = tmpName;

				Button button = newLevelButton.GetComponent<Button>();

				button.onClick.AddListener(this.OnLevelButtonSelected);
				newLevelButton.SetActive(true);
				// Passing false keeps the template's local layout values, so the parent grid lays
				// the buttons out.
				newLevelButton.transform.SetParent(this.transform, false);
			}
		}

		public void OnLevelButtonSelected()
		{
			// Switches the menu to gameplay, then asks the game manager to load a level.
			MainMenuController.Instance.ShowSceneGameplay();
			GameManager.Instance.LoadGameLevel(false);
		}
	}
}
