namespace SytaTro
{
    /// <summary>
    /// What an export file holds, found from its root element by ReservitService.
    /// </summary>
    public enum ZalvarenObjectType
    {
        Unknow,
        Rate,
        Inventory
    }
}
