/// <summary>
/// The friend UIDeleteFriend acts on: id and shown name.
/// </summary>
public struct DeleteDa
{
    public string toID;
    public string name;
}
