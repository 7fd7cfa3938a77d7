/// <summary>
/// Buffered targets also keep the message for players who join later; Server sends only to the
/// master client.
/// </summary>
public enum Targets
{
    /// <summary>
    /// Members carry implicit values from 0, so reordering changes what a stored or sent integer
    /// means.
    /// </summary>
    All,                  // sending a message to everyone
    AllBuffered,          // sending a message to everyone, and save them in a buffer for players joining later
    Others,               // sending a message to everyone except us 
    OthersBuffered,       // sending a message to everyone except us, and save them in a buffer for players joining later
    Server,               // sending a message only to the master client
}
