/*
 * Declares callback signatures for an action-history entry being added and for license validity
 * changing.
 */
using RentaZa.Wcf;
using VideoOS.Platform;

namespace RentaZa.Comman
{
    public delegate void OnActionHistoryAdded(EventStateTemplateObject eventStateTemplateObject, EventStateActionHistory eventStateActionHistory);

    public delegate void LicenseStatusChanged(bool isValid);
}
