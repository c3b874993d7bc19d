using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    /// <summary>
    /// The CA server asks the contact name for one number.
    /// </summary>
    public delegate void GetOutlookContactNameEventHandler(string callerNumber);

    /// <summary>
    /// The CA server asks the contact names for a list of numbers.
    /// </summary>
    public delegate void GetOutlookContactNameListEventHandler(List<string> callerNumbers);
}
