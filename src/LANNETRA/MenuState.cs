namespace LANNETRA
{
	/// <summary>
	/// The screens of the main menu. Start and SceneStart both name the start screen. A state
	/// change is posted as MainMenuStateChangedEvent with the state boxed as an int.
	/// </summary>
	public enum MenuState
	{
		NotInit = 0,
		Start = 1,
		SceneStart = Start,
		Gameplay = 2,
		Debriefing = 3,
		Shop = 4
	}
}
