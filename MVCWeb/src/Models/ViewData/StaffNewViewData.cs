/*
 * View data carrying a single Content object, read and written through Staff.
 */
namespace MVCWeb.Models.ViewData
{
    public class StaffNewViewData : ViewDataBase
    {
        private Content staff;
        public Content Staff { get => staff; set => staff = value; }
    }
}
