/*
 * A parameterless dismiss callback; unlike DismissHandler, it carries no request id or dismissal
 * type.
 */
namespace PlayHaven {
	public delegate void SimpleDismissHandler();

}
