/// <summary>
/// Holds one event's type, mark type, ID, name and integer condition; the constructor sets only the
/// mark type and ID.
/// </summary>
public class TapperEventDataBase
{
    public TapperEventType eventType;
    public MarkType markType;
    public string eventID;
    public string eventName;
    public int condition;
    public TapperEventDataBase(MarkType markType,string eventID)
    {
        this.markType = markType;
        this.eventID = eventID;
    }
}
