using UnityEngine;

/// <summary>
/// The home screen's mode: the combat HUD or the main menu, switched with the game state.
/// </summary>
public class HomeUI : MonoBehaviour
{
	public enum GameState
	{
		Combat,
		MainMenu,
	}

	public bool isShowingAnyPopUp = false;

	static GameState _state = GameState.MainMenu;

	public static HomeUI Instance
	{
		get { return FindObjectOfType(typeof(HomeUI)) as HomeUI; }
	}

	public static void GoToState(GameState state)
	{
		_state = state;
	}
}
