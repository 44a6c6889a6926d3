/*
 * These tests drive the three entry pages through a signed-in Browser, posting form fields by the
 * names ASP.NET gives the controls of Gridview1 and reading the rows that Gridview2 lists back.
 * The helpers build on each other: Row gives one entry row's field values, EnterAndSubmit posts
 * two rows, SubmitTwoRows also checks the success alert, and Submitted and MarkInactive read and
 * act on the listed rows. Every name gets a random suffix, so a row from an earlier run or from a
 * concurrent submit never matches the one a test looks for.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// Add.aspx, WaterBodies.aspx and WaterBodiesPark.aspx: entry rows, submit, the user's rows, mark one inactive.
public class EntryPageTests
{
    // The text boxes of an entry row, page by page.
    internal static readonly Dictionary<string, string[]> Boxes = new Dictionary<string, string[]>
    {
        ["Add.aspx"] = new[] { "txtname", "txtWhetherinsidepark", "txtDemarcated", "txtarea", "txtdry", "txtwet", "txtwaterspred", "txtalreadyrevived", "txtrevivedduring", "txttimeforwater" },
        ["WaterBodies.aspx"] = new[] { "txtname", "txtgeo", "txtDemarcated", "txtarea", "txtPondage", "txtLocated", "txtPresentStatus", "txtDetailsofAction" },
        ["WaterBodiesPark.aspx"] = new[] { "txtname", "txtarea", "txtDailyrequirement", "txtNumberofTubewells", "txtDetailsofAction" },
    };

    static string Unique(string what)
    {
        // The "N" format gives 32 hex digits without hyphens, so the first ten yield, for example,
        // "first 3f2a9c01b7".
        return what + " " + Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    // The text boxes of entry row `row` (from 0), the name box holding `name` and the others a number.
    static IEnumerable<(string, string)> Row(int row, string[] boxes, string name)
    {
        // Row 0 gives the prefix "Gridview1$ctl02$" and row 1 gives "Gridview1$ctl03$". The first
        // box takes the name and box i takes i + 10, so on Add.aspx txtarea (i = 3) gets "13".
        return boxes.Select((id, i) => ("Gridview1$ctl" + (row + 2).ToString("00") + "$" + id, i == 0 ? name : (i + 10).ToString()));
    }

    // The rows of Gridview2, as HTML.
    internal static List<string> Submitted(Browser browser)
    {
        // The lazy match stops at the first </table> after Gridview2's id, so rows of the entry
        // grid are not counted; Skip(1) drops the header row.
        string grid = Regex.Match(browser.Html, "id=\"Gridview2\".*?</table>", RegexOptions.Singleline).Value;
        return Regex.Matches(grid, "<tr>.*?</tr>", RegexOptions.Singleline).Select(m => m.Value).Skip(1).ToList();
    }

    // Signed in, enters two rows with the given names through the page and submits them.
    static async Task<Browser> EnterAndSubmit(string page, string user, string password, string first, string second)
    {
        string[] boxes = Boxes[page];
        Browser browser = await Browser.SignIn(user, password);
        await browser.Get(page);
        // The add button's full name carries a row prefix, so Field finds it in the current page;
        // the reply must keep the typed name and add one empty row.
        await browser.Post(Row(0, boxes, first).Append((browser.Field("ButtonAdd"), "Add New Row")).ToArray());
        Assert.Equal(new[] { first, "" }, browser.Boxes("txtname"));
        // The form still holds row 0's values from the last reply, so this post sends both rows
        // along with the submit button.
        await browser.Post(Row(1, boxes, second).Append(("lblfinalsubmit", "Submit")).ToArray());
        return browser;
    }

    // Signed in, submits two entry rows through the page; returns the browser and the rows' names.
    internal static async Task<(Browser, string, string)> SubmitTwoRows(string page, string user, string password)
    {
        string first = Unique("first"), second = Unique("second");
        Browser browser = await EnterAndSubmit(page, user, password, first, second);
        Assert.True(browser.Alerts("Data Submit Successfully"), browser.Html);
        return (browser, first, second);
    }

    internal static async Task MarkInactive(Browser browser, string name)
    {
        string row = Submitted(browser).Single(r => r.Contains(name));
        // Posting Gridview2 as the event target with the row's own "Delete$n" argument does what
        // clicking that row's delete link would do.
        await browser.Post(("__EVENTTARGET", "Gridview2"), ("__EVENTARGUMENT", Regex.Match(row, @"Delete\$\d+").Value));
    }

    [Theory]
    [InlineData("Add.aspx")]
    [InlineData("WaterBodies.aspx")]
    [InlineData("WaterBodiesPark.aspx")]
    public async Task SubmitsRowsListsThemAndMarksOneInactive(string page)
    {
        (Browser browser, string first, string second) = await SubmitTwoRows(page, "tester1", "secret1");
        foreach (string name in new[] { first, second })
        {
            string row = Submitted(browser).Single(r => r.Contains(name));
            Assert.Contains("<td>Active</td>", row);
            Assert.Contains("<td>tester1</td>", row);
        }
        // After a successful submit, the entry grid is back to a single empty row.
        Assert.Equal(new[] { "" }, browser.Boxes("txtname"));

        await MarkInactive(browser, first);
        Assert.True(browser.Alerts("Data deleted Successfully"), browser.Html);
        // A row marked inactive no longer appears on the page at all.
        Assert.DoesNotContain(first, browser.Html);
        Assert.Contains(second, browser.Html);
    }

    [Theory]
    [InlineData("Add.aspx")]
    [InlineData("WaterBodies.aspx")]
    [InlineData("WaterBodiesPark.aspx")]
    public async Task SubmitsAtTheSameTimeAllSave(string page)
    {
        // Four sign-ins by the same user submit at once; if any one misses its success alert,
        // WhenAll rethrows that failure.
        await Task.WhenAll(Enumerable.Range(0, 4).Select(_ => SubmitTwoRows(page, "tester1", "secret1")));
    }

    [Theory]
    [InlineData("Add.aspx")]
    [InlineData("WaterBodies.aspx")]
    [InlineData("WaterBodiesPark.aspx")]
    public async Task ARowThatFailsSavesNoRowOfTheSubmitAndSaysSo(string page)
    {
        // The second name is 511 characters long (500 x's, a space and ten hex digits), and the
        // test expects the database to refuse it.
        string first = Unique("first"), tooLong = Unique(new string('x', 500));
        Browser browser = await EnterAndSubmit(page, "tester1", "secret1", first, tooLong);
        Assert.True(browser.Alerts("Some thing went wrong!"), browser.Html);
        // Both typed rows stay in the boxes, and the reload below shows that the valid first row
        // was not saved either.
        Assert.Equal(new[] { first, tooLong }, browser.Boxes("txtname"));
        await browser.Get(page);
        Assert.DoesNotContain(first, browser.Html);
    }

    // The database sessions that the site holds open, counted on the server.
    static int Sessions()
    {
        // The -N option drops the column header, so the output is just the count of server
        // sessions for the user waterbodies.
        ProcessStartInfo mysql = new ProcessStartInfo("mysql", "-N -e \"SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE USER='waterbodies'\"")
        {
            RedirectStandardOutput = true
        };
        using (Process process = Process.Start(mysql))
            return int.Parse(process.StandardOutput.ReadToEnd());
    }

    [Theory]
    [InlineData("Add.aspx")]
    [InlineData("WaterBodiesPark.aspx")]
    public async Task SubmitsAndRemovalsCloseTheirDatabaseSessions(string page)
    {
        for (int i = 0; i < 5; i++)
        {
            (Browser browser, string first, _) = await SubmitTwoRows(page, "tester1", "secret1");
            await MarkInactive(browser, first);
        }
        // Ten rows are saved and five marked inactive across these rounds; the count of open
        // sessions must still be 20 or fewer afterwards.
        Assert.InRange(Sessions(), 0, 20);
    }

    [Fact]
    public async Task RemovingAnEntryRowKeepsTheOtherAndTheOnlyRowStays()
    {
        Browser browser = await Browser.SignIn("tester1", "secret1");
        await browser.Get("Add.aspx");
        // Deleting the only entry row must leave that row, with its typed value, in place.
        await browser.Post(("Gridview1$ctl02$txtname", "kept"), ("__EVENTTARGET", "Gridview1"), ("__EVENTARGUMENT", "Delete$0"));
        Assert.Equal(new[] { "kept" }, browser.Boxes("txtname"));

        await browser.Post((browser.Field("ButtonAdd"), "Add New Row"));
        // With two rows (ctl02 and ctl03), deleting row 0 leaves the second row, which is
        // renumbered as serial 1 and takes the ctl02 name.
        await browser.Post(("Gridview1$ctl03$txtname", "second"), ("__EVENTTARGET", "Gridview1"), ("__EVENTARGUMENT", "Delete$0"));
        Assert.Equal(new[] { "second" }, browser.Boxes("txtname"));
        Assert.Matches("<td>1</td><td><input [^>]*name=\"Gridview1\\$ctl02\\$txtname\"", browser.Html);
    }

    [Fact]
    public async Task VisitorsNotSignedInOrLoggedOutAreSentToLogin()
    {
        foreach (string page in new[] { "Add.aspx", "WaterBodies.aspx", "WaterBodiesPark.aspx" })
        {
            Browser stranger = new Browser();
            await stranger.Get(page);
            // Url is the address after redirects have been followed, so it shows where the page
            // ended up.
            Assert.EndsWith("/Login.aspx", stranger.Url.AbsolutePath);
        }
        Browser browser = await Browser.SignIn("tester1", "secret1");
        await browser.Get("Add.aspx");
        await browser.Post(("btnlogout", "Logout"));
        await browser.Get("Add.aspx");
        Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
    }

    [Theory]
    [InlineData("WaterBodies.aspx")]
    [InlineData("WaterBodiesPark.aspx")]
    public async Task BackLeadsHome(string page)
    {
        Browser browser = await Browser.SignIn("tester1", "secret1");
        await browser.Get(page);
        await browser.Post(("btnback", "Back to Home"));
        Assert.EndsWith("/Home.aspx", browser.Url.AbsolutePath);
    }
}
