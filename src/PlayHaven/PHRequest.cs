/*
 * Callback signatures for request error, completion and success, each taking the request id.
 */
namespace PlayHaven {
	public delegate void ErrorHandler(int requestId, Error error);
    public delegate void RequestCompletedHandler(int requestId);
	public delegate void SuccessHandler(int requestId);
}
