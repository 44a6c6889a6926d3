/*
 * Lets a logged-in user type several water-body records into an editable grid, save them to
 * DDAWATERBODIES_NEW, and list or deactivate their own saved rows. The input rows live in a
 * DataTable kept in ViewState under CurrentTable. Before any rebind, the grid's text boxes are
 * copied into that table, and SetPreviousData copies them back out afterwards. Page_Load checks
 * the session and sets userid before any handler runs. Submit inserts every table row in one
 * transaction. Gridview2 shows the user's Active rows, and deleting one there only marks it
 * Inactive.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class WaterBodies : System.Web.UI.Page
{
    protected Button btnlogout;
    protected GridView Gridview1;
    protected Button lblfinalsubmit;
    protected Button btnback;
    protected GridView Gridview2;
    protected HtmlForm form1;

    #region Declartions
    string connStr = System.Configuration.ConfigurationManager.ConnectionStrings["con"].ConnectionString;
    /// <summary>
    /// Set from Session USER_ID in Page_Load, which runs before click and row events, so the
    /// handlers can write it into CREATEDBY and MODIFIEDBY; it is empty until then.
    /// </summary>
    string userid = string.Empty;
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
     // Without a session user the browser is sent to Login.aspx, and Response.Redirect(string)
     // ends the response, so the code below runs only for a logged-in user.
     if (Session["USER_ID"] == null)
     {
         Session["USER_ID"] = null;
         Response.Redirect("Login.aspx");
     }
     else
     {
         userid = Session["USER_ID"].ToString();
     }
     // The grids are built only on the first request. On postbacks the table returns from
     // ViewState and the typed text from the posted controls, and rebuilding here would wipe both.
     if (!Page.IsPostBack)
     {
         SetInitialRow();
         binddata();
     }
    }
     

    /// <summary>
    /// Starts the input grid with one blank row numbered 1 and makes it the ViewState table,
    /// dropping any earlier rows; it is used on first load and again to reset the form after a
    /// successful submit.
    /// </summary>
    private void SetInitialRow()
    {
        DataTable dt = new DataTable();
        DataRow dr = null;
        dt.Columns.Add(new DataColumn("RowNumber", typeof(string)));
        dt.Columns.Add(new DataColumn("txtname", typeof(string)));
        dt.Columns.Add(new DataColumn("txtgeo", typeof(string)));
        dt.Columns.Add(new DataColumn("txtDemarcated", typeof(string)));
        dt.Columns.Add(new DataColumn("txtarea", typeof(string)));
        dt.Columns.Add(new DataColumn("txtPondage", typeof(string)));
        dt.Columns.Add(new DataColumn("txtLocated", typeof(string)));
        dt.Columns.Add(new DataColumn("txtPresentStatus", typeof(string)));
        dt.Columns.Add(new DataColumn("txtDetailsofAction", typeof(string)));
        dr = dt.NewRow();
        // All nine columns are strings, so the integer 1 is stored as the text "1".
        dr["RowNumber"] = 1;
        dr["txtname"] = string.Empty;
        dr["txtgeo"] = string.Empty;
        dr["txtDemarcated"] = string.Empty;
        dr["txtarea"] = string.Empty;
        dr["txtPondage"] = string.Empty;
        dr["txtLocated"] = string.Empty;
        dr["txtPresentStatus"] = string.Empty;
        dr["txtDetailsofAction"] = string.Empty;   
        dt.Rows.Add(dr);
      
        //Store the DataTable in ViewState
        if (ViewState["CurrentTable"] != null)
        {
            ViewState["CurrentTable"] = null;   
        }
        ViewState["CurrentTable"] = dt;
           

        Gridview1.DataSource = dt;
        Gridview1.DataBind();
    }
 
 
    /// <summary>
    /// Copies the text typed in each grid row into the matching table row, appends one blank row,
    /// rebinds and restores the text. Gridview1 needs at least as many rows as the table, because
    /// grid row n is read for table row n.
    /// </summary>
    private void AddNewRowToGrid()
    {
        int rowIndex = 0;
 
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dtCurrentTable = (DataTable)ViewState["CurrentTable"];
            DataRow drCurrentRow = null;
            if (dtCurrentTable.Rows.Count > 0)
            {
                // i runs from 1 to Count while rowIndex runs from 0 to Count-1 in step, so each
                // pass pairs grid row i-1 with table row i-1. Cells 1 to 8 are searched, leaving
                // out the first cell, which holds the row number.
                for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                {

                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("txtname");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtgeo");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDemarcated");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtarea");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtPondage");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("txtLocated");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("txtPresentStatus");
                    TextBox box8 = (TextBox)Gridview1.Rows[rowIndex].Cells[8].FindControl("txtDetailsofAction");

                    // A new row is made on every pass, but only the one from the last pass is
                    // added after the loop. With 2 rows it is numbered 3.
                    drCurrentRow = dtCurrentTable.NewRow();
                    drCurrentRow["RowNumber"] = i + 1;

                    dtCurrentTable.Rows[i - 1]["txtname"] = box1.Text;
                    dtCurrentTable.Rows[i - 1]["txtgeo"] = box2.Text;
                    dtCurrentTable.Rows[i - 1]["txtDemarcated"] = box3.Text;
                    dtCurrentTable.Rows[i - 1]["txtarea"] = box4.Text;
                    dtCurrentTable.Rows[i - 1]["txtPondage"] = box5.Text;
                    dtCurrentTable.Rows[i - 1]["txtLocated"] = box6.Text;
                    dtCurrentTable.Rows[i - 1]["txtPresentStatus"] = box7.Text;
                    dtCurrentTable.Rows[i - 1]["txtDetailsofAction"] = box8.Text;

                    rowIndex++;
                }
                // The row is added after the loop, so the loop bound Rows.Count does not grow
                // while iterating.
                dtCurrentTable.Rows.Add(drCurrentRow);
                ViewState["CurrentTable"] = dtCurrentTable;

                // DataBind rebuilds the grid rows from the table, so SetPreviousData must run
                // afterwards to put the captured text back into the new text boxes.
                Gridview1.DataSource = dtCurrentTable;
                Gridview1.DataBind();
            }
        }
        else
        {
            // The table has been lost from ViewState: the message is written into the response, no
            // row is added, and SetPreviousData then does nothing.
            Response.Write("ViewState is null");
        }

        //Set Previous Data on Postbacks
        SetPreviousData();
    }
    /// <summary>
    /// Writes each table row's text into the text boxes of the grid row at the same index. It
    /// expects the grid to have just been bound from this table, so both have the same row count.
    /// </summary>
    private void SetPreviousData()
    {
        int rowIndex = 0;
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dt = (DataTable)ViewState["CurrentTable"];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("txtname");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtgeo");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDemarcated");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtarea");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtPondage");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("txtLocated");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("txtPresentStatus");
                    TextBox box8 = (TextBox)Gridview1.Rows[rowIndex].Cells[8].FindControl("txtDetailsofAction");

                    box1.Text = dt.Rows[i]["txtname"].ToString();
                    box2.Text = dt.Rows[i]["txtgeo"].ToString();
                    box3.Text = dt.Rows[i]["txtDemarcated"].ToString();
                    box4.Text = dt.Rows[i]["txtarea"].ToString();
                    box5.Text = dt.Rows[i]["txtPondage"].ToString();
                    box6.Text = dt.Rows[i]["txtLocated"].ToString();
                    box7.Text = dt.Rows[i]["txtPresentStatus"].ToString();
                    box8.Text = dt.Rows[i]["txtDetailsofAction"].ToString();

                    rowIndex++;
                }
            }
        }
    }

 
    protected void ButtonAdd_Click(object sender, EventArgs e)
    {
        AddNewRowToGrid();
 
    }
    protected void Gridview1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {

 
        // Typed text is saved into the table first, so the rows that remain keep their edits
        // through the rebind below.
        SetRowData();
 
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dt = (DataTable)ViewState["CurrentTable"];
            // e.RowIndex is the clicked grid row, and it matches the table row index because the
            // grid was bound from this table in order.
            int rowID = e.RowIndex;
 
            // With one row left nothing is removed, so the input grid always keeps at least one
            // row.
            if (dt.Rows.Count > 1)
            {
                dt.Rows.Remove(dt.Rows[rowID]);
                dt.NewRow();
 
                ViewState["CurrentTable"] = dt;
                Gridview1.DataSource = dt;
                Gridview1.DataBind();
 
                // Only the first cell's displayed text is renumbered 1..n, and the table's
                // RowNumber values keep their old numbers. Deleting the middle of rows 1, 2, 3
                // shows 1, 2 while the table still holds 1 and 3.
                for (int i = 0; i < Gridview1.Rows.Count; i++)
                {

                    Gridview1.Rows[i].Cells[0].Text = Convert.ToString(i + 1);
  
                }
                SetPreviousData();
            }
        }
 
    }
    /// <summary>
    /// Does the same capture as the loop in AddNewRowToGrid but adds no row, then stores the table
    /// back in ViewState. It runs before delete and submit so that text typed since the last
    /// postback is included.
    /// </summary>
    private void SetRowData()
    {
        int rowIndex = 0;
 
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dtCurrentTable = (DataTable)ViewState["CurrentTable"];
            DataRow drCurrentRow = null;
 
            if (dtCurrentTable.Rows.Count > 0)
            {
                for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                {

                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("txtname");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtgeo");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDemarcated");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtarea");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtPondage");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("txtLocated");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("txtPresentStatus");
                    TextBox box8 = (TextBox)Gridview1.Rows[rowIndex].Cells[8].FindControl("txtDetailsofAction");
                     drCurrentRow = dtCurrentTable.NewRow();
                    drCurrentRow["RowNumber"] = i + 1;

                    dtCurrentTable.Rows[i - 1]["txtname"] = box1.Text;
                    dtCurrentTable.Rows[i - 1]["txtgeo"] = box2.Text;
                    dtCurrentTable.Rows[i - 1]["txtDemarcated"] = box3.Text;
                    dtCurrentTable.Rows[i - 1]["txtarea"] = box4.Text;
                    dtCurrentTable.Rows[i - 1]["txtPondage"] = box5.Text;
                    dtCurrentTable.Rows[i - 1]["txtLocated"] = box6.Text;
                    dtCurrentTable.Rows[i - 1]["txtPresentStatus"] = box7.Text;
                    dtCurrentTable.Rows[i - 1]["txtDetailsofAction"] = box8.Text;
                    rowIndex++;
                }
 
                ViewState["CurrentTable"] = dtCurrentTable;
                }
            }
        else
        {
            Response.Write("ViewState is null");
        }
	}
 
    /// <summary>
    /// Saves all input rows in one Oracle transaction. SetRowData captures the text first. Each row
    /// then gets an ID from getmaxid and is inserted with CREATEDDATE from sysdate, CREATEDBY from
    /// userid and STATUS 'Active'. Every row is inserted, blank ones included.
    /// </summary>
    protected void lblfinalsubmit_Click(object sender, EventArgs e)
    {

      

        if (Session["USER_ID"] != null)
        {
            // Holds the affected-row count of the last insert only, so the success or failure
            // alert depends on that final row alone.
            int i = 0;
            OracleTransaction transaction = null;
            OracleCommand cmd = new OracleCommand();
            OracleConnection connnew = new OracleConnection(connStr);
            try
            {
 
             connnew.Open();
            transaction = connnew.BeginTransaction();
            SetRowData();
            DataTable dt = (DataTable)ViewState["CurrentTable"];
            if (dt.Rows.Count > 0)
            {
          
            for (int i1 = 0; i1 < dt.Rows.Count; i1++)
            {
    
               {
                string txtname,  txtgeo, txtDemarcated, txtarea, txtPondage, txtLocated,txtPresentStatus;
                string txtDetailsofAction = string.Empty;         

                int getid=0;
                 // getmaxid reads the sequence on its own connection, outside this transaction.
                 // Oracle sequence values are not returned on rollback, so a failed submit leaves
                 // gaps in ID.
                 getid = getmaxid();

                txtname = (dt.Rows[i1]["txtname"]).ToString();
                txtgeo = (dt.Rows[i1]["txtgeo"]).ToString();
                txtDemarcated = (dt.Rows[i1]["txtDemarcated"]).ToString();
                txtarea = (dt.Rows[i1]["txtarea"]).ToString();
                txtPondage = (dt.Rows[i1]["txtPondage"]).ToString();
                txtLocated = (dt.Rows[i1]["txtLocated"]).ToString();
                txtPresentStatus = (dt.Rows[i1]["txtPresentStatus"]).ToString();
                txtDetailsofAction = (dt.Rows[i1]["txtDetailsofAction"]).ToString();

                // User text goes in as bind parameters, while sysdate and 'Active' are fixed in
                // the SQL.
                string cmdstr = "insert into DDAWATERBODIES_NEW(ID, NAME, GEO, DEMARCATED, AREA, PONDAGE, LOCATED, PRESENTSTATUS, DETAILSOFACTION, CREATEDDATE, CREATEDBY, STATUS) values (:p_id, :p_name, :p_geo, :p_demarcated, :p_area, :p_pondage, :p_located, :p_presentstatus, :p_detailsofaction, sysdate, :p_createdby, 'Active')";


                cmd = new OracleCommand(cmdstr, connnew);
                // Each command is enlisted in the transaction, so the inserts commit or roll back
                // together.
                cmd.Transaction = transaction;
                cmd.Parameters.AddWithValue("p_id", getid);
                cmd.Parameters.AddWithValue("p_name", txtname);
                cmd.Parameters.AddWithValue("p_geo", txtgeo);
                cmd.Parameters.AddWithValue("p_demarcated", txtDemarcated);
                cmd.Parameters.AddWithValue("p_area", txtarea);
                cmd.Parameters.AddWithValue("p_pondage", txtPondage);
                cmd.Parameters.AddWithValue("p_located", txtLocated);
                cmd.Parameters.AddWithValue("p_presentstatus", txtPresentStatus);
                cmd.Parameters.AddWithValue("p_detailsofaction", txtDetailsofAction);
                cmd.Parameters.AddWithValue("p_createdby", userid);
                i = cmd.ExecuteNonQuery();
          }
            }
            // Commit runs once after the loop, so a failure on any row rolls back every insert in
            // the catch below.
            transaction.Commit();
 
                if (i > 0)
                {

                    // Reloads the saved list so it shows the new rows, then resets the input grid
                    // to one blank row.
                    binddata();
                    SetInitialRow();
                    ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Data Submit Successfully')</script>");            
                }

                else
                {
                    ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Some thing went wrong!')</script>");
                }
            }
 
 
  
          }
            catch (OracleException)
            {
                // Only an OracleException is rolled back and reported. Other exceptions pass on,
                // and the finally block still runs.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Some thing went wrong!')</script>");
            }

            finally
            {
                // Runs on success and on failure, disposing the command and closing the
                // connection.
                cmd.Dispose();
                if (connnew != null)
                {
                    connnew.Close();
                }
            } 
        }

        else
        {
            // Reached only when the session user is missing at the time of the click.
            Response.Redirect("Login.aspx"); 
        }
    }

    /// <summary>
    /// Returns the next value of DDAWATERBODIES_NEW_SEQ, not a maximum of existing IDs. It opens a
    /// separate connection on each call and is called once per inserted row.
    /// </summary>
    public int getmaxid()
    {
        int id = 0;

        OracleConnection conn1 = new OracleConnection(connStr);
        conn1.Open();
        string cmdstr1 = "select DDAWATERBODIES_NEW_SEQ.NEXTVAL from dual";



        OracleCommand cmd = new OracleCommand(cmdstr1, conn1);
        id = Convert.ToInt32(cmd.ExecuteScalar());
        conn1.Close();

        return id;

    }
    
    /// <summary>
    /// Fills Gridview2 with the Active rows whose CREATEDBY equals the current userid, so each user
    /// sees only their own entries. It runs on first load, after a submit and after a delete.
    /// </summary>
    public void binddata()
    {
        DataTable dt1 = new DataTable();

        OracleConnection conn1 = new OracleConnection(connStr);
        conn1.Open();
        string cmdstr1 = "select * from DDAWATERBODIES_NEW where STATUS='Active' and CREATEDBY=:p_createdby";


        OracleCommand cmd1 = new OracleCommand(cmdstr1, conn1);
        cmd1.Parameters.AddWithValue("p_createdby", userid);
        OracleDataAdapter da = new OracleDataAdapter(cmd1);
        da.Fill(dt1);
        conn1.Close();
        Gridview2.DataSource = dt1;
        Gridview2.DataBind();


    }
    protected void Gridview2_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        int result = 0;

        // The data key stored for the clicked row is parsed as the ID that the update targets.
        int id = Convert.ToInt32(Gridview2.DataKeys[e.RowIndex].Value.ToString());

        OracleConnection conn1 = new OracleConnection(connStr);
        conn1.Open();
        // This is a soft delete. The row stays in the table, with status 'Inactive' and the
        // modified date and user filled in, and the Active filters in binddata and the report page
        // then hide it.
        string cmdstr1 = "update DDAWATERBODIES_NEW set status='Inactive',MODIFIEDDATE=sysdate,MODIFIEDBY=:p_modifiedby  where ID=:p_id";



        OracleCommand cmd1 = new OracleCommand(cmdstr1, conn1);
        cmd1.Parameters.AddWithValue("p_modifiedby", userid);
        cmd1.Parameters.AddWithValue("p_id", id);
        result = cmd1.ExecuteNonQuery();
        conn1.Close();

        // result is 0 when no row has that ID, which leads to the failure alert and no rebind.
        if (result > 0)
        {
            binddata();
            ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Data deleted Successfully')</script>");
        }
        else
        {
            ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Data not deleted!')</script>");
        }

    }
    protected void btnlogout_Click(object sender, EventArgs e)
    {
        Session["USER_ID"] = null;
        Session.Abandon();
        Response.Redirect("Login.aspx");
    }
    protected void btnback_Click(object sender, EventArgs e)
    {
        Response.Redirect("Home.aspx");
    }
}
