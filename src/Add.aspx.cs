/*
 * Lets a logged-in user type several water body records into an editable grid and insert them into
 * an Oracle table, while a second grid lists that user's active records and lets each one be
 * marked inactive. The editable rows live in a DataTable kept in ViewState under "CurrentTable".
 * Before the grid is rebound, SetRowData or AddNewRowToGrid copies the textbox values into that
 * table, and SetPreviousData copies them back after binding, because binding recreates the
 * textboxes empty. Submitting reads the table row by row, takes each ID from a database sequence,
 * and inserts every row under one transaction. The session key USER_ID gates the page and is
 * written as the creator or modifier of records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using System.Data.OracleClient;

public partial class Add : System.Web.UI.Page
{
    /// <summary>
    /// Read from the "con" entry when the page object is created; each database method opens its
    /// own connection with it.
    /// </summary>
    string connStr = ConfigurationManager.ConnectionStrings["con"].ConnectionString;
    /// <summary>
    /// Set in Page_Load from the session before any event handler runs; binddata, the insert and
    /// the soft delete all use it as the owner value.
    /// </summary>
    string userid = string.Empty;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a user id the request goes to the login page; Response.Redirect with one
        // argument ends the response, so nothing after it runs.
        if (Session["USER_ID"] == null)
        {
            Session["USER_ID"] = null;
            Response.Redirect("Login.aspx");
        }
        else
        {
            userid = Session["USER_ID"].ToString();
        }

        // Only the first request builds the blank row and loads the saved list; on postbacks the
        // grid comes back from ViewState, and rebuilding here would wipe what the user typed.
        if (!Page.IsPostBack)
        {
            SetInitialRow();
            binddata();
        }
    }
    /// <summary>
    /// Builds a fresh one-row table and makes it the grid's source, replacing any table already in
    /// ViewState, so after a successful submit the entry grid returns to a single empty row.
    /// </summary>
    private void SetInitialRow()
    {

        DataTable dt = new DataTable();
        DataRow dr = null;

        // Every column is a string, and the names other than RowNumber match the textbox IDs that
        // the copy loops look up with FindControl, so renaming one means changing the grid markup
        // as well.
        dt.Columns.Add(new DataColumn("RowNumber", typeof(string)));
        dt.Columns.Add(new DataColumn("txtname", typeof(string)));
        dt.Columns.Add(new DataColumn("txtWhetherinsidepark", typeof(string)));
        dt.Columns.Add(new DataColumn("txtDemarcated", typeof(string)));
        dt.Columns.Add(new DataColumn("txtarea", typeof(string)));
        dt.Columns.Add(new DataColumn("txtdry", typeof(string)));
        dt.Columns.Add(new DataColumn("txtwet", typeof(string)));
        dt.Columns.Add(new DataColumn("txtwaterspred", typeof(string)));
        dt.Columns.Add(new DataColumn("txtalreadyrevived", typeof(string)));
        dt.Columns.Add(new DataColumn("txtrevivedduring", typeof(string)));
        dt.Columns.Add(new DataColumn("txttimeforwater", typeof(string)));
        

        dr = dt.NewRow();
        // The int 1 is stored as the string "1" because the column type is string.
        dr["RowNumber"] = 1;
        dr["txtname"] = string.Empty;
        dr["txtWhetherinsidepark"] = string.Empty;
        dr["txtDemarcated"] = string.Empty;
        dr["txtarea"] = string.Empty;
        dr["txtdry"] = string.Empty;
        dr["txtwet"] = string.Empty;
        dr["txtwaterspred"] = string.Empty;
        dr["txtalreadyrevived"] = string.Empty;
        dr["txtrevivedduring"] = string.Empty;
        dr["txttimeforwater"] = string.Empty;


        dt.Rows.Add(dr);

        if (ViewState["CurrentTable"] != null)
            ViewState["CurrentTable"] = null;

        //Store the current data to ViewState for future reference
        ViewState["CurrentTable"] = dt;
        Gridview1.DataSource = dt;
        Gridview1.DataBind();

    }
    #region "Add New Details"



    /// <summary>
    /// Saves the typed text, appends one blank row, rebinds and restores the text. Example: with 2
    /// rows, the loop runs i = 1 and 2, copying grid rows 0 and 1 into table rows 0 and 1, and the
    /// row created on the last pass has RowNumber 3 and is the one appended.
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
                // The 1-based i indexes the table as i - 1 and rowIndex indexes the grid from 0;
                // they move together, which relies on the grid having been bound to this same
                // table so both have equal row counts.
                for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                {
                    // Cells 1 to 10 follow the grid's column order after cell 0, and each holds
                    // the textbox whose ID matches a table column.
                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("txtname");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtWhetherinsidepark");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDemarcated");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtarea");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtdry");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("txtwet");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("txtwaterspred");
                    TextBox box8 = (TextBox)Gridview1.Rows[rowIndex].Cells[8].FindControl("txtalreadyrevived");
                    TextBox box9 = (TextBox)Gridview1.Rows[rowIndex].Cells[9].FindControl("txtrevivedduring");
                    TextBox box10 = (TextBox)Gridview1.Rows[rowIndex].Cells[10].FindControl("txttimeforwater");
                    // A new detached row is created on each pass, but only the one from the final
                    // pass is added below.
                    drCurrentRow = dtCurrentTable.NewRow();
                    drCurrentRow["RowNumber"] = i + 1;
                    
                    
                    dtCurrentTable.Rows[i - 1]["txtname"] = box1.Text;
                    dtCurrentTable.Rows[i - 1]["txtWhetherinsidepark"] = box2.Text;
                    dtCurrentTable.Rows[i - 1]["txtDemarcated"] = box3.Text;
                    dtCurrentTable.Rows[i - 1]["txtarea"] = box4.Text;
                    dtCurrentTable.Rows[i - 1]["txtdry"] = box5.Text;
                    dtCurrentTable.Rows[i - 1]["txtwet"] = box6.Text;
                    dtCurrentTable.Rows[i - 1]["txtwaterspred"] = box7.Text;
                    dtCurrentTable.Rows[i - 1]["txtalreadyrevived"] = box8.Text;
                    dtCurrentTable.Rows[i - 1]["txtrevivedduring"] = box9.Text;
                    dtCurrentTable.Rows[i - 1]["txttimeforwater"] = box10.Text;
                    
                    rowIndex++;
                }
                // Adds exactly one row, numbered one past the previous count.
                dtCurrentTable.Rows.Add(drCurrentRow);
                ViewState["CurrentTable"] = dtCurrentTable;

                Gridview1.DataSource = dtCurrentTable;
                Gridview1.DataBind();
            }
        }
        else
        {
            // SetPreviousData still runs afterwards but does nothing, because it makes the same
            // ViewState check.
            Response.Write("ViewState is null");
        }

        // DataBind created empty textboxes, so they are refilled here from the table, including
        // the new blank row.
        SetPreviousData();
    }
    /// <summary>
    /// The reverse of the copy loops: table row i goes into grid row i, relying on a one-to-one
    /// match between them.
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
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtWhetherinsidepark");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDemarcated");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtarea");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtdry");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("txtwet");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("txtwaterspred");
                    TextBox box8 = (TextBox)Gridview1.Rows[rowIndex].Cells[8].FindControl("txtalreadyrevived");
                    TextBox box9 = (TextBox)Gridview1.Rows[rowIndex].Cells[9].FindControl("txtrevivedduring");
                    TextBox box10 = (TextBox)Gridview1.Rows[rowIndex].Cells[10].FindControl("txttimeforwater");
                    
                    //Fill the Previous Data
                    box1.Text = dt.Rows[i]["txtname"].ToString();
                    box2.Text = dt.Rows[i]["txtWhetherinsidepark"].ToString();
                    box3.Text= dt.Rows[i]["txtDemarcated"].ToString();
                    box4.Text = dt.Rows[i]["txtarea"].ToString();
                    box5.Text = dt.Rows[i]["txtdry"].ToString();
                    box6.Text = dt.Rows[i]["txtwet"].ToString();
                    box7.Text = dt.Rows[i]["txtwaterspred"].ToString();
                    box8.Text = dt.Rows[i]["txtalreadyrevived"].ToString();
                    box9.Text = dt.Rows[i]["txtrevivedduring"].ToString();
                    box10.Text = dt.Rows[i]["txttimeforwater"].ToString();
                   
                    rowIndex++;
                }
            }
        }
    }
    protected void ButtonAdd_Click(object sender, EventArgs e)
    {
        AddNewRowToGrid();
    }
    /// <summary>
    /// Typed text is saved first so the rows that remain keep their edits after removal and
    /// rebinding. With only one row the count check fails and nothing is removed, so the grid
    /// always keeps at least one entry row.
    /// </summary>
    protected void Gridview1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        SetRowData();

        if (ViewState["CurrentTable"] != null)
        {
            DataTable dt = (DataTable)ViewState["CurrentTable"];
            Int32 rowId = e.RowIndex;

            if (dt.Rows.Count > 1)
            {
                // e.RowIndex is a grid row index and is used directly as the table index, which
                // holds because the grid is bound to this table in order.
                dt.Rows.Remove(dt.Rows[rowId]);
                // The row returned here is not added, so the table is unchanged by this call.
                dt.NewRow();
                ViewState["CurrentTable"] = dt;
                Gridview1.DataSource = dt;
                Gridview1.DataBind();

                // Only the numbers shown in cell 0 are rewritten, from 1 upwards; the RowNumber
                // values stored in the table keep their old values. This text is overwritten again
                // by the next DataBind.
                for (int i = 0; i < Gridview1.Rows.Count; i++)
                {
                    Gridview1.Rows[i].Cells[0].Text = Convert.ToString(i + 1);
                }
                SetPreviousData();
            }
        }
    }
    /// <summary>
    /// Performs the same text-to-table copy as AddNewRowToGrid without appending a row; the delete
    /// and submit handlers call it so the table holds the latest input.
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
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtWhetherinsidepark");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDemarcated");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtarea");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtdry");
                    TextBox box6 = (TextBox)Gridview1.Rows[rowIndex].Cells[6].FindControl("txtwet");
                    TextBox box7 = (TextBox)Gridview1.Rows[rowIndex].Cells[7].FindControl("txtwaterspred");
                    TextBox box8 = (TextBox)Gridview1.Rows[rowIndex].Cells[8].FindControl("txtalreadyrevived");
                    TextBox box9 = (TextBox)Gridview1.Rows[rowIndex].Cells[9].FindControl("txtrevivedduring");
                    TextBox box10 = (TextBox)Gridview1.Rows[rowIndex].Cells[10].FindControl("txttimeforwater");
                    drCurrentRow = dtCurrentTable.NewRow();
                    drCurrentRow["RowNumber"] = i + 1;


                    dtCurrentTable.Rows[i - 1]["txtname"] = box1.Text;
                    dtCurrentTable.Rows[i - 1]["txtWhetherinsidepark"] = box2.Text;
                    dtCurrentTable.Rows[i - 1]["txtDemarcated"] = box3.Text;
                    dtCurrentTable.Rows[i - 1]["txtarea"] = box4.Text;
                    dtCurrentTable.Rows[i - 1]["txtdry"] = box5.Text;
                    dtCurrentTable.Rows[i - 1]["txtwet"] = box6.Text;
                    dtCurrentTable.Rows[i - 1]["txtwaterspred"] = box7.Text;
                    dtCurrentTable.Rows[i - 1]["txtalreadyrevived"] = box8.Text;
                    dtCurrentTable.Rows[i - 1]["txtrevivedduring"] = box9.Text;
                    dtCurrentTable.Rows[i - 1]["txttimeforwater"] = box10.Text;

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
    #endregion
    #region "Submit Data"
    /// <summary>
    /// Runs again the session check because the user id is also the created-by value on every
    /// inserted row.
    /// </summary>
    protected void lblfinalsubmit_Click(object sender, EventArgs e)
    {
        if (Session["USER_ID"] != null)
        {
            Int32 cnt = 0;
            OracleTransaction oraTran = null;
            OracleCommand objOleDBCmd = new OracleCommand();
            OracleConnection objConnection = new OracleConnection(connStr);

            try
            {
                objConnection.Open();
                // One transaction covers all inserts, so either every row is committed or, on an
                // OracleException, all are rolled back.
                oraTran = objConnection.BeginTransaction();
                SetRowData();
                DataTable dt = (DataTable)ViewState["CurrentTable"];
                // With no rows, nothing is inserted and no message is shown.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string name, insidepark, demarcated, dry, wet, spred, alreadyrevived, revived, time;
                        string area = string.Empty;
                        int waterid = 0;
                        // Each row consumes a new sequence value through getmaxid, which uses its
                        // own connection outside this transaction; Oracle sequence values taken
                        // this way are not returned by a rollback.
                        waterid = getmaxid();
                        name = dt.Rows[i]["txtname"].ToString();
                        insidepark = dt.Rows[i]["txtWhetherinsidepark"].ToString();
                        demarcated = dt.Rows[i]["txtDemarcated"].ToString();
                        area= dt.Rows[i]["txtarea"].ToString();
                        dry = dt.Rows[i]["txtdry"].ToString();
                        wet = dt.Rows[i]["txtwet"].ToString();
                        spred = dt.Rows[i]["txtwaterspred"].ToString();
                        alreadyrevived = dt.Rows[i]["txtalreadyrevived"].ToString();
                        revived = dt.Rows[i]["txtrevivedduring"].ToString();
                        time = dt.Rows[i]["txttimeforwater"].ToString();

                        //Query    
                        string strqry = @"insert into DDAWATERBODIES(ID, NAME, WHETHERINSIDEPARK, DEMARCATED, AREA, DRY, WET, WATERSPREADAREA, ALREADYREVIVED, REVIVEDDURINGMONTH, TIMELINEFORWATERBODY, CREATEDDATE,CREATEDBY,STATUS) values (:pid,:pname,:pinsidepark,:pdemarcated,:parea,:pdry,:pwet,:pspred,:palreadyrevived,:previved,:ptimeline,sysdate,:pcreatedby,'Active')";

                        // A fresh command per row is tied to the transaction; the colon
                        // placeholders are bound by name to the parameters added below.
                        objOleDBCmd = new OracleCommand(strqry, objConnection);
                        objOleDBCmd.Transaction = oraTran;
                        objOleDBCmd.Parameters.AddWithValue("pid", waterid.ToString());
                        objOleDBCmd.Parameters.AddWithValue("pname", name);
                        objOleDBCmd.Parameters.AddWithValue("pinsidepark", insidepark);
                        objOleDBCmd.Parameters.AddWithValue("pdemarcated", demarcated);
                        objOleDBCmd.Parameters.AddWithValue("parea", area);
                        objOleDBCmd.Parameters.AddWithValue("pdry", dry);
                        objOleDBCmd.Parameters.AddWithValue("pwet", wet);
                        objOleDBCmd.Parameters.AddWithValue("pspred", spred);
                        objOleDBCmd.Parameters.AddWithValue("palreadyrevived", alreadyrevived);
                        objOleDBCmd.Parameters.AddWithValue("previved", revived);
                        objOleDBCmd.Parameters.AddWithValue("ptimeline", time);
                        objOleDBCmd.Parameters.AddWithValue("pcreatedby", userid);
                        // cnt holds the affected count of the latest insert only, which is 1 for a
                        // successful single-row insert.
                        cnt = objOleDBCmd.ExecuteNonQuery();
                    }
                    oraTran.Commit();
                    // After commit, the saved list is reloaded and the entry grid reset to one
                    // blank row before the success alert is queued.
                    if (cnt > 0)
                    {
                        binddata();
                        SetInitialRow();
                        ClientScript.RegisterStartupScript(Page.GetType(), "validation", "<script language='javascript'>alert('Data Submit Successfully')</script>");
                    }
                    else
                    {
                        ClientScript.RegisterStartupScript(Page.GetType(), "validation", "<script language='javascript'>alert('Some thing went wrong!')</script>");
                    }
                }
            }
            catch (OracleException)
            {
                // The transaction is null if Open or BeginTransaction failed, so rollback is
                // attempted only when one exists. Exceptions other than OracleException are not
                // caught here and pass on after the finally block.
                if (oraTran != null)
                {
                    oraTran.Rollback();
                }
                ClientScript.RegisterStartupScript(Page.GetType(), "validation", "<script language='javascript'>alert('Some thing went wrong!')</script>");
            }
            finally
            {
                // The command variable is replaced on every row, so this disposes the last
                // command, or the empty one created at the start if no row was processed.
                objOleDBCmd.Dispose();
                if (objConnection != null)
                {
                    objConnection.Close();
                }
            }
        }
        else
        {

            Response.Redirect("Login.aspx");
        }
    }
    #endregion
    #region "get id"
    /// <summary>
    /// Each call draws the next value of DDAWATERBODIES_SEQ, so every call consumes one number, and
    /// values can be skipped when an insert fails.
    /// </summary>
    public int getmaxid()
    {
        Int32 id = 0;
        OracleConnection objConnection = new OracleConnection(connStr);
        objConnection.Open();
        string qry = "select DDAWATERBODIES_SEQ.NEXTVAL from dual";
        OracleCommand objOleDBCmd = new OracleCommand(qry, objConnection);
        // ExecuteScalar returns the single NEXTVAL value, converted to int.
        id = Convert.ToInt32(objOleDBCmd.ExecuteScalar());
        objConnection.Close();
        return id;
    }
    #endregion
    #region "bind data"
    /// <summary>
    /// Fills Gridview2 with the rows whose status is Active and whose creator is the current user,
    /// so records marked Inactive and other users' records are not listed.
    /// </summary>
    public void binddata()
    {
        DataTable dt = new DataTable();
        OracleConnection objConnection = new OracleConnection(connStr);
        objConnection.Open();
        string str = "select * from DDAWATERBODIES where STATUS='Active' and CREATEDBY=:pcreatedby";
        OracleCommand objOleDBCmd = new OracleCommand(str, objConnection);
        objOleDBCmd.Parameters.AddWithValue("pcreatedby", userid);
        OracleDataAdapter da = new OracleDataAdapter(objOleDBCmd);
        da.Fill(dt);
        objConnection.Close();
        Gridview2.DataSource = dt;
        Gridview2.DataBind();
    }
    #endregion
    #region "Delete row by gridview2"
    /// <summary>
    /// Deletion is soft: the row is kept and its status set to Inactive with modifier and time
    /// recorded, which hides it from binddata's filter.
    /// </summary>
    protected void Gridview2_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        Int32 res = 0;
        // Reads the key the grid keeps for the clicked row; a key that is not numeric makes
        // Convert.ToInt32 throw.
        int id = Convert.ToInt32(Gridview2.DataKeys[e.RowIndex].Value.ToString());


        OracleConnection objConnection = new OracleConnection(connStr);
        objConnection.Open();
        // The update matches on ID alone.
        string str = @"update DDAWATERBODIES set status='Inactive',MODIFIEDDATE=sysdate,MODIFIEDBY=:pmodifiedby  where ID=:pid";

        OracleCommand objOleDBCmd = new OracleCommand(str, objConnection);
        objOleDBCmd.Parameters.AddWithValue("pmodifiedby", userid);
        objOleDBCmd.Parameters.AddWithValue("pid", id.ToString());
        res = objOleDBCmd.ExecuteNonQuery();
        objConnection.Close();
        // res is 0 when no row has that ID, which leads to the failure alert.
        if (res > 0)
        {
            binddata();
            ClientScript.RegisterStartupScript(Page.GetType(), "validation", "<script language='javascript'>alert('Data deleted Successfully')</script>");
        }
        else
        {
            ClientScript.RegisterStartupScript(Page.GetType(), "validation", "<script language='javascript'>alert('Data not deleted!')</script>");
        }
    }
    #endregion
    #region "Log out"
    /// <summary>
    /// Clears the user id, discards the whole session and sends the browser to the login page.
    /// </summary>
    protected void btnlogout_Click(object sender, EventArgs e)
    {
        Session["USER_ID"] = null;
        Session.Abandon();
        Response.Redirect("Login.aspx");
    }
    #endregion
}
