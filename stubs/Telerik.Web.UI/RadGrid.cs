// Stand-in for Telerik's RadGrid: holds the paging settings and the data that a page binds into it.
// Nothing is drawn.
namespace Telerik.Web.UI
{
    public class RadGrid
    {
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; } = 10;
        public object DataSource { get; set; }
        public int VirtualItemCount { get; set; }
        public bool AllowCustomPaging { get; set; }
    }
}
