namespace MVCWeb.Models.ViewData
{
    /// <summary>
    /// Base of the view data classes that the create and edit pages take as their model.
    /// </summary>
    public class ViewDataBase
    {
    }
}
