/*
 * Carries list paging data: rows per page, current page index, item count and selected row.
 */
namespace Core.Model
{
    /// <summary>
    /// 分頁資訊
    /// </summary>
    public class PageBar
    {
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int ItemsCount { get; set; }
        public int SelectedIndex { get; set; }
    }
}
