namespace SytaTro
{
    /// <summary>
    /// OpenTravel schema versions, each mapped to its namespace by OTAHelper.
    /// </summary>
    public enum OTAVer
    {
        None,
        v2001,
        v2004,
        v2006,
        v2008
    }
}
