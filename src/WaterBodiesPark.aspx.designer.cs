public partial class WaterBodiesPark
{
    protected global::System.Web.UI.WebControls.GridView Gridview1;
    protected global::System.Web.UI.WebControls.GridView Gridview2;
}
