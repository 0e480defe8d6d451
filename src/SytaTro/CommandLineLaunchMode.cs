namespace SytaTro
{
    /// <summary>
    /// The mode chosen by the first command-line argument; None when it is missing or unknown.
    /// </summary>
    public enum CommandLineLaunchMode
    {
        None,
        Init,
        Test,
        Directories,
        Send,
        SendAll,
        Mail,
        MailNoAck,
        Ping,
        TestConvResa,
        ForcePurge
    }
}
