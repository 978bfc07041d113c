using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

namespace MVCWeb.Helpers
{
    /// <summary>
    /// A select list whose items each name their parent's key, so a view can show only the
    /// children of the parent chosen in another list.
    /// </summary>
    public class CascadingSelectList : IEnumerable<CascadingSelectListItem>
    {
        private readonly List<CascadingSelectListItem> _items = new List<CascadingSelectListItem>();

        public CascadingSelectList(IEnumerable items, string parentKeyField, string dataValueField, string dataTextField)
        {
            foreach (object item in items)
            {
                _items.Add(new CascadingSelectListItem
                {
                    ParentKey = System.Convert.ToString(DataBinder.Eval(item, parentKeyField)),
                    Value = System.Convert.ToString(DataBinder.Eval(item, dataValueField)),
                    Text = System.Convert.ToString(DataBinder.Eval(item, dataTextField))
                });
            }
        }

        public IEnumerator<CascadingSelectListItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class CascadingSelectListItem
    {
        public string ParentKey { get; set; }
        public string Value { get; set; }
        public string Text { get; set; }
    }
}
