/*
 * Runs a page where a signed-in user types water-body and park rows into an editable grid
 * (Gridview1) and saves them to DDAWATERBODIES_PARK, while a second grid (Gridview2) lists that
 * user's active saved rows. The rows being typed live in a DataTable kept in ViewState under
 * "CurrentTable". Before any add, delete or submit, that table is refreshed from the grid's
 * textboxes, and the textboxes are refilled from it after each rebind. Saving inserts every row in
 * one Oracle transaction, taking each ID from a sequence. Deleting a saved row only marks it
 * Inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;
using System.Data.OracleClient;
public partial class WaterBodiesPark : System.Web.UI.Page
{
    /// <summary>
    /// Read when the page object is built, from the connection string entry named "con"; each
    /// database method opens its own connection with it.
    /// </summary>
    string connStr = ConfigurationManager.ConnectionStrings["con"].ConnectionString;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a session user the request is redirected to the login page, and
        // Response.Redirect ends the response, so the code below never runs for such a user.
        if (Session["USER_ID"] == null)
        {
            Session["USER_ID"] = null;
            Response.Redirect("Login.aspx");
        }
        else
        {
            // userid must be set on every request, postbacks included, because page fields are
            // rebuilt each time; binddata, the inserts and the soft delete all read it.
            userid = Session["USER_ID"].ToString();
        }
        // Only the first load builds the blank entry grid and the saved list; on postbacks the
        // entry table comes back from ViewState instead.
        if (!Page.IsPostBack)
        {
            SetInitialRow();
            binddata();
        }
    }
    /// <summary>
    /// Builds a table with a RowNumber column and five text columns named after the grid's textbox
    /// IDs, then adds one blank row. It stores the table in ViewState, which replaces any earlier
    /// table, so calling it after a save also clears the entry grid back to a single row.
    /// </summary>
    private void SetInitialRow()
    {
        DataTable dt = new DataTable();
        DataRow dr = null;
        dt.Columns.Add(new DataColumn("RowNumber", typeof(string)));
        dt.Columns.Add(new DataColumn("txtname", typeof(string)));
        dt.Columns.Add(new DataColumn("txtarea", typeof(string)));
        dt.Columns.Add(new DataColumn("txtDailyrequirement", typeof(string)));
        dt.Columns.Add(new DataColumn("txtNumberofTubewells", typeof(string)));
        dt.Columns.Add(new DataColumn("txtDetailsofAction", typeof(string)));
        dr = dt.NewRow();
        dr["RowNumber"] = 1;
        dr["txtname"] = string.Empty;
        dr["txtarea"] = string.Empty;
        dr["txtDailyrequirement"] = string.Empty;
        dr["txtNumberofTubewells"] = string.Empty;
        dr["txtDetailsofAction"] = string.Empty;
        dt.Rows.Add(dr);
        if (ViewState["CurrentTable"] != null)
        {
            ViewState["CurrentTable"] = null;
        }
        //Store the DataTable in ViewState
        ViewState["CurrentTable"] = dt;
        Gridview1.DataSource = dt;
        Gridview1.DataBind();
    }
    /// <summary>
    /// Saves what the user typed into the table first, then appends one blank row and rebinds.
    /// Rebinding recreates the textboxes, so SetPreviousData refills them afterwards.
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
                // The loop runs from 1 to Count, so i - 1 is the table row and rowIndex the
                // matching grid row. This assumes the grid has as many rows as the table.
                for (int i = 1; i <= dtCurrentTable.Rows.Count; i++)
                {
                    TextBox box1 = (TextBox)Gridview1.Rows[rowIndex].Cells[1].FindControl("txtname");
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtarea");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDailyrequirement");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtNumberofTubewells");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtDetailsofAction");
                    drCurrentRow = dtCurrentTable.NewRow();
                    // A new row is created on each pass, but only the last one is added, after the
                    // loop. With 2 rows, that row gets RowNumber 3.
                    drCurrentRow["RowNumber"] = i + 1;
                    dtCurrentTable.Rows[i - 1]["txtname"] = box1.Text;
                    dtCurrentTable.Rows[i - 1]["txtarea"] = box2.Text;
                    dtCurrentTable.Rows[i - 1]["txtDailyrequirement"] = box3.Text;
                    dtCurrentTable.Rows[i - 1]["txtNumberofTubewells"] = box4.Text;
                    dtCurrentTable.Rows[i - 1]["txtDetailsofAction"] = box5.Text;
                    rowIndex++;
                }
                dtCurrentTable.Rows.Add(drCurrentRow);
                ViewState["CurrentTable"] = dtCurrentTable;
                Gridview1.DataSource = dtCurrentTable;
                Gridview1.DataBind();
            }
        }
        else
        {
            // Reached when ViewState holds no table, for example if it was not kept across the
            // postback; the grid is left unchanged.
            Response.Write("ViewState is null");
        }
        SetPreviousData();
    }
    /// <summary>
    /// Copies each table row's values back into the textboxes of the grid row with the same index.
    /// It is called right after a DataBind, so the grid's rows line up one-to-one with the table's
    /// rows.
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
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtarea");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDailyrequirement");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtNumberofTubewells");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtDetailsofAction");
                    box1.Text = dt.Rows[i]["txtname"].ToString();
                    box2.Text = dt.Rows[i]["txtarea"].ToString();
                    box3.Text = dt.Rows[i]["txtDailyrequirement"].ToString();
                    box4.Text = dt.Rows[i]["txtNumberofTubewells"].ToString();
                    box5.Text = dt.Rows[i]["txtDetailsofAction"].ToString();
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
    /// Deletes a row from the entry grid, not from the database. SetRowData runs first so that text
    /// typed into the other rows survives the rebind.
    /// </summary>
    protected void Gridview1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        SetRowData();
        if (ViewState["CurrentTable"] != null)
        {
            DataTable dt = (DataTable)ViewState["CurrentTable"];
            int rowIndex = e.RowIndex;
            // If only one row is left, nothing happens, so the entry grid always keeps at least
            // one row.
            if (dt.Rows.Count > 1)
            {
                dt.Rows.Remove(dt.Rows[rowIndex]);
                dt.NewRow();
                ViewState["CurrentTable"] = dt;
                Gridview1.DataSource = dt;
                Gridview1.DataBind();
                // Renumbers the first cell of each row as 1, 2, 3… after a removal. The stored
                // RowNumber values are not changed.
                for (int i = 0; i < Gridview1.Rows.Count; i++)
                {
                    Gridview1.Rows[i].Cells[0].Text = Convert.ToString(i + 1);
                }
                SetPreviousData();
            }
        }
    }
    /// <summary>
    /// Does the same harvest as the loop in AddNewRowToGrid, copying every textbox value into the
    /// ViewState table, but appends no row. Submit and row deletion call it before they read the
    /// table.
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
                    TextBox box2 = (TextBox)Gridview1.Rows[rowIndex].Cells[2].FindControl("txtarea");
                    TextBox box3 = (TextBox)Gridview1.Rows[rowIndex].Cells[3].FindControl("txtDailyrequirement");
                    TextBox box4 = (TextBox)Gridview1.Rows[rowIndex].Cells[4].FindControl("txtNumberofTubewells");
                    TextBox box5 = (TextBox)Gridview1.Rows[rowIndex].Cells[5].FindControl("txtDetailsofAction");
                    drCurrentRow = dtCurrentTable.NewRow();
                    drCurrentRow["RowNumber"] = i + 1;
                    dtCurrentTable.Rows[i - 1]["txtname"] = box1.Text;
                    dtCurrentTable.Rows[i - 1]["txtarea"] = box2.Text;
                    dtCurrentTable.Rows[i - 1]["txtDailyrequirement"] = box3.Text;
                    dtCurrentTable.Rows[i - 1]["txtNumberofTubewells"] = box4.Text;
                    dtCurrentTable.Rows[i - 1]["txtDetailsofAction"] = box5.Text;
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
    /// Inserts every entry row inside one transaction and commits only after all the inserts have
    /// run. An OracleException rolls back the whole batch.
    /// </summary>
    protected void lblfinalsubmit_Click(object sender, EventArgs e)
    {
        if (Session["USER_ID"] != null)
        {
            int _isSuccess = 0;
            OracleTransaction transaction = null;
            OracleCommand cmdinsert = new OracleCommand();
            OracleConnection conn = new OracleConnection(connStr);
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // The table is refreshed from the textboxes after the connection and transaction
                // are opened, so the inserts use what is shown on screen.
                SetRowData();
                DataTable dtCurrentTable = (DataTable)ViewState["CurrentTable"];
                if (dtCurrentTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dtCurrentTable.Rows.Count; i++)
                    {
                        string name, area, dailyrequirement, numberoftubewells, qinsert;
                        string detailsofaction = string.Empty;
                        int _id = 0;
                        // Each row gets its own ID from the sequence through getmaxid, which opens
                        // a separate connection outside this transaction.
                        _id = getmaxid();
                        name = dtCurrentTable.Rows[i]["txtname"].ToString();
                        area = dtCurrentTable.Rows[i]["txtarea"].ToString();
                        dailyrequirement = dtCurrentTable.Rows[i]["txtDailyrequirement"].ToString();
                        numberoftubewells = dtCurrentTable.Rows[i]["txtNumberofTubewells"].ToString();
                        detailsofaction = dtCurrentTable.Rows[i]["txtDetailsofAction"].ToString();
                        // CREATEDDATE comes from the database clock through sysdate, and STATUS
                        // starts as 'Active', which is what binddata filters on.
                        qinsert = "insert into DDAWATERBODIES_PARK(ID, NAME, AREA, WATERREQUIREMENT, NUMBEROFTUBEWELLS, DETAILSOFACTION, CREATEDDATE, CREATEDBY, STATUS) values (:ID, :NAME, :AREA, :WATERREQUIREMENT, :NUMBEROFTUBEWELLS, :DETAILSOFACTION, sysdate, :CREATEDBY, 'Active')";
                        cmdinsert = new OracleCommand(qinsert, conn);
                        cmdinsert.Transaction = transaction;
                        cmdinsert.Parameters.AddWithValue("ID", _id.ToString());
                        cmdinsert.Parameters.AddWithValue("NAME", name);
                        cmdinsert.Parameters.AddWithValue("AREA", area);
                        cmdinsert.Parameters.AddWithValue("WATERREQUIREMENT", dailyrequirement);
                        cmdinsert.Parameters.AddWithValue("NUMBEROFTUBEWELLS", numberoftubewells);
                        cmdinsert.Parameters.AddWithValue("DETAILSOFACTION", detailsofaction);
                        cmdinsert.Parameters.AddWithValue("CREATEDBY", userid);
                        // _isSuccess is overwritten on each pass, so after the loop it holds the
                        // affected-row count of the last insert only.
                        _isSuccess = cmdinsert.ExecuteNonQuery();
                    }
                    transaction.Commit();
                    // On success, binddata reloads the saved list to include the new rows, and
                    // SetInitialRow resets the entry grid to one blank row.
                    if (_isSuccess > 0)
                    {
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
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Some thing went wrong!')</script>");
            }
            finally
            {
                // cmdinsert refers to the command made for the last row, or the empty one created
                // before the try if no insert ran.
                cmdinsert.Dispose();
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }
        else
        {
            Response.Redirect("Login.aspx");
        }
    }
    /// <summary>
    /// Returns the next value of DDAWATERBODIES_PARK_SEQ by selecting NEXTVAL from dual, so each
    /// call uses up one sequence number.
    /// </summary>
    public int getmaxid()
    {
        int _id = 0;
        OracleConnection con = new OracleConnection(connStr);
        con.Open();
        string qid = "select DDAWATERBODIES_PARK_SEQ.NEXTVAL from dual";
        OracleCommand cmdid = new OracleCommand(qid, con);
        _id = Convert.ToInt32(cmdid.ExecuteScalar());
        con.Close();
        return _id;
    }
    /// <summary>
    /// Loads into Gridview2 the rows created by the current user whose STATUS is 'Active', so rows
    /// marked Inactive disappear from the list.
    /// </summary>
    public void binddata()
    {
        DataTable dt = new DataTable();
        OracleConnection con = new OracleConnection(connStr);
        con.Open();
        string qlist = "select * from DDAWATERBODIES_PARK where STATUS='Active' and CREATEDBY=:CREATEDBY";
        OracleCommand cmdlist = new OracleCommand(qlist, con);
        cmdlist.Parameters.AddWithValue("CREATEDBY", userid);
        OracleDataAdapter da = new OracleDataAdapter(cmdlist);
        da.Fill(dt);
        con.Close();
        Gridview2.DataSource = dt;
        Gridview2.DataBind();
    }
    /// <summary>
    /// Soft delete: it sets STATUS to 'Inactive' and records who changed the row and when, rather
    /// than removing it. The ID comes from Gridview2's DataKeys at the clicked row's index.
    /// </summary>
    protected void Gridview2_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        int _isSuccess = 0;
        int _id = Convert.ToInt32(Gridview2.DataKeys[e.RowIndex].Value.ToString());
        OracleConnection con = new OracleConnection(connStr);
        con.Open();
        string qdel = "update DDAWATERBODIES_PARK set status='Inactive',MODIFIEDDATE=sysdate,MODIFIEDBY=:MODIFIEDBY  where ID=:ID";
        OracleCommand cmddel = new OracleCommand(qdel, con);
        cmddel.Parameters.AddWithValue("MODIFIEDBY", userid);
        cmddel.Parameters.AddWithValue("ID", _id.ToString());
        _isSuccess = cmddel.ExecuteNonQuery();
        con.Close();
        // A count of zero means no row had that ID, and the user is told the data was not deleted.
        if (_isSuccess > 0)
        {
            binddata();
            ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Data deleted Successfully')</script>");
        }
        else
        {
            ClientScript.RegisterStartupScript(this.Page.GetType(), "validation", "<script language='javascript'>alert('Data not deleted!')</script>");
        }
    }
    /// <summary>
    /// Clears the session user and abandons the session before redirecting, so Page_Load sends any
    /// later request to the login page.
    /// </summary>
    protected void btnlogout_Click(object sender, EventArgs e)
    {
        Session["USER_ID"] = null;
        Session.Abandon();
        Response.Redirect("Login.aspx");
    }
    /// <summary>
    /// Empty until Page_Load copies the session user into it.
    /// </summary>
    string userid = string.Empty;
    protected void btnback_Click(object sender, EventArgs e)
    {
        Response.Redirect("Home.aspx");
    }
}
