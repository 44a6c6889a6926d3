/*
 * Logs the user out: it clears the session user, abandons the session and redirects to Login.aspx;
 * the page load does nothing.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Home : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected HyperLink hyplnk1;
    protected HyperLink hyplnk2;
    protected HyperLink hyplnk3;
    protected HtmlForm form1;

    #region Declartions
    string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["con"].ConnectionString;
    string userid = string.Empty;
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void btnlogout_Click(object sender, EventArgs e)
    {
        // USER_ID is cleared before Abandon so any later read in this request sees null, which the
        // entry page treats as not logged in.
        Session["USER_ID"] = null;
        Session.Abandon();
        Response.Redirect("Login.aspx");
    }
}
