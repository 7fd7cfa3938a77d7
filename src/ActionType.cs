/// <summary>
/// What a TutorialAction does; TutorialManager runs it by comparing against each member.
/// </summary>
public enum ActionType
{
	hud,
	show_text,
	show_ui,
	destroy_text,
	destroy_ui,
	show_move,
	hide_move,
	show_skill1,
	destroy_skill1,
	show_attack,
	destroy_attack,
}
