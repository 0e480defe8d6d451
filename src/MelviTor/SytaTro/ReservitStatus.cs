namespace MelviTor.SytaTro
{
    /// <summary>
    /// Reservation status, written as ResStatus through ReservitExtension.StringValue.
    /// </summary>
    public enum ReservitStatus
    {
        Initiate,
        Cancel,
        Modify
    }
}
