namespace PlayHaven {
/// <summary>
/// Values are fixed explicitly, so they stay stable even if members are reordered; 0 means the
/// reason is unknown.
/// </summary>
public enum DismissType {

	/**
	 * The dismissal type is unknown
	 */
	Unknown = 0,

	/**
	 * The content requested the dismissal from within its web-based design
	 */
	PHPublisherContentUnitTriggeredDismiss = 1,

	/**
	 * The user pressed the native close button
	 */
	PHPublisherNativeCloseButtonTriggeredDismiss = 2,

	/**
	 * The application was placed into the background (the home button was pressed or triggered by incoming call, etc)
	 */
	PHPublisherApplicationBackgroundTriggeredDismiss = 3,

	/**
	 * No content was available behind the placement.
	 */
	PHPublisherNoContentTriggeredDismiss = 4
}

/// <summary>
/// Receives the request id together with why the content was dismissed.
/// </summary>
public delegate void DismissHandler(int requestId, DismissType dismissType);

}
