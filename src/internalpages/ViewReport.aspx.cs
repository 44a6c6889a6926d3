/*
 * Read-only report that, on first load, lists every Active water-body row from all users in
 * Gridview2; its button redirects to ReportHome.aspx.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class ViewReport : System.Web.UI.Page
{
    protected GridView Gridview2;
    protected Panel panelgrid;
    protected Button btnlogin;
    protected HtmlForm form1;

    #region Declartions
    string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["con"].ConnectionString;
    string userid = string.Empty;
    #endregion


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            binddata();

        }
    }

    public void binddata()
    {
        DataTable dt1 = new DataTable();

        OracleConnection conn1 = new OracleConnection(connStr);
        conn1.Open();
        // Unlike the entry page, there is no CREATEDBY filter, so entries from every user appear;
        // rows deactivated to Inactive are left out.
        string cmdstr1 = "select * from DDAWATERBODIES_NEW where STATUS='Active'";


        OracleCommand cmd1 = new OracleCommand(cmdstr1, conn1);
        OracleDataAdapter da = new OracleDataAdapter(cmd1);
        da.Fill(dt1);
        conn1.Close();
        Gridview2.DataSource = dt1;
        Gridview2.DataBind();
    }
    protected void btnlogin_Click(object sender, EventArgs e)
    {
        Response.Redirect("ReportHome.aspx");
    }


}
