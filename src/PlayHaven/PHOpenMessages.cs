/*
 * Callback signatures for badge updates, content display and rewards, each receiving the request's
 * integer id.
 */
namespace PlayHaven{
   	public delegate void BadgeUpdateHandler(int requestId, string badge);
   	public delegate void DidDisplayContentHandler(int requestId); 
   	public delegate void RewardTriggerHandler(int requestId, Reward reward);	
   	public delegate void WillDisplayContentHandler(int requestId);
}
