/*
 * Reads and writes a WebWatermark property as a get and set pair.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface IGroupWatermark
    {
        WebWatermark GetProperty();
        void SetProperty(WebWatermark wmProperty);
    }
}
