public partial class Add
{
    protected global::System.Web.UI.WebControls.GridView Gridview1;
    protected global::System.Web.UI.WebControls.GridView Gridview2;
}
