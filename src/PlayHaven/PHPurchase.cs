/*
 * A callback for a presented purchase, plus the three possible purchase resolutions.
 */
namespace PlayHaven {
public delegate void PurchasePresentedTriggerHandler (int requestId, Purchase purchase);

public enum PurchaseResolution {
	Buy,
	Cancel,
	Error
}

}
