/// <summary>
/// The places in the room where an object can belong.
/// </summary>
public enum OrderAreaType
{
    Floor,
    Table,
    Shelf,
    Bin
}
