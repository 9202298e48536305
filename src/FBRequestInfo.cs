/// <summary>
/// A Facebook app request a friend sent: its id and message.
/// </summary>
public class FBRequestInfo
{
    public FBRequestInfo(string id, string message)
    {
        Id = id;
        Message = message;
    }

    public string Id { get; private set; }
    public string Message { get; private set; }
}
