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

	// The skill screen's focus for a gamepad: the tab, and the node's column and row in it.
	static UIPanelTab _skillTab;
	static int _skillColumn;
	static int _skillRow;

	/// <summary>
	/// Puts the skill screen's focus on a tab, at a node's column and row.
	/// </summary>
	public static void UpdateSkillUpdate_select(UIPanelTab tab, int column, int row)
	{
		_skillTab = tab;
		_skillColumn = column;
		_skillRow = row;
	}

	/// <summary>
	/// Moves the skill screen's focus to the next node of its column, the one an upgrade unlocks.
	/// </summary>
	public static void UpdateSkillUpdate_selectNext()
	{
		_skillRow++;
	}
}
