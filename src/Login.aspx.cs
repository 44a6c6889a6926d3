/*
 * Checks a submitted user id and password against the DDAUSERS table in Oracle, passing both as
 * bound parameters to a count query. A nonzero count stores the id in session and redirects to
 * Home.aspx; otherwise a browser alert is queued on the same page.
 */
using System;
using System.Data.OracleClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Login : System.Web.UI.Page
{
    protected TextBox txtuserid;
    protected TextBox txtpassword;
    protected Button btnlogin;
    protected HtmlForm form1;

    #region Declartions
    string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["con"].ConnectionString;
    #endregion

    protected void btnlogin_Click(object sender, EventArgs e)
    {
        int found = 0;

        OracleConnection conn1 = new OracleConnection(connStr);
        conn1.Open();
        string cmdstr1 = "select count(*) from DDAUSERS where USER_ID=:p_userid and PASSWORD=:p_password";

        OracleCommand cmd1 = new OracleCommand(cmdstr1, conn1);
        cmd1.Parameters.AddWithValue("p_userid", txtuserid.Text);
        cmd1.Parameters.AddWithValue("p_password", txtpassword.Text);
        // The query returns a single count, so ExecuteScalar yields that number.
        found = Convert.ToInt32(cmd1.ExecuteScalar());
        conn1.Close();

        // Any count above zero passes, so duplicate matching rows still log in.
        if (found > 0)
        {
            // Set before Redirect, which ends the response, so later lines would not run.
            Session["USER_ID"] = txtuserid.Text;
            Response.Redirect("Home.aspx");
        }
        else
        {
            ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Invalid User Id or Password')</script>");
        }
    }
}
