using System;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Raised by the explorer and inspector wrappers with the wrapper's id.
    /// </summary>
    public delegate void WrappedDelegateEventHandler(Guid id);

    /// <summary>
    /// Raised when a feature's licence or the log-in state changes.
    /// </summary>
    public delegate void AvailabilityEventHandler();

    /// <summary>
    /// Kind of window the add-in opens or decorates.
    /// </summary>
    public enum WindowType
    {
        JustSent,
        Contact,
        Ribbon
    }

    /// <summary>
    /// How a ribbon item is displayed for a message.
    /// </summary>
    public enum DisplayType
    {
        Hidden,
        Normal
    }
}
