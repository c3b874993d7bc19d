namespace Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000
{
    /// <summary>
    /// Kind of unified-messaging mail, from its attachments.
    /// </summary>
    public enum MessageType
    {
        Other,
        Voice,
        Fax,
        VoiceWithFax,
        MultitiFax
    }

    /// <summary>
    /// Kind of attached file of a unified-messaging mail.
    /// </summary>
    public enum FileType
    {
        Voice,
        Fax
    }
}
