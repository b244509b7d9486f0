using System.Collections.Generic;

/// <summary>
/// Contract for an event tracker. It loads its entries from JSON, checks them, and records per
/// entry whether that entry has been sent.
/// </summary>
public abstract class ITapperEvent<T> where T : TapperEventDataBase
 {
   protected List<T> datalist;
    //Initialize the Event Data
    public abstract void Init(string jsonString);
    //Check the Event List
    public abstract void Check();

    public abstract void SetMarkSent(T userData,bool flag);

    public abstract bool GetMarkSent(T userData);
}
