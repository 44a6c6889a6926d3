/*
 * The report is checked with rows from two users: tester1 submits two rows and marks one inactive,
 * then tester2 submits two. A browser that is not signed in then opens the report, which must list
 * the active rows of both users and leave out the inactive one.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// internalpages/ViewReport.aspx lists every active DDAWATERBODIES_NEW row, of all users.
public class ReportTests
{
    [Fact]
    public async Task ListsActiveRowsOfAllUsersAndLeadsToReportHome()
    {
        (Browser first, string inactive, string kept) = await EntryPageTests.SubmitTwoRows("WaterBodies.aspx", "tester1", "secret1");
        await EntryPageTests.MarkInactive(first, inactive);
        (Browser _, string other, string _) = await EntryPageTests.SubmitTwoRows("WaterBodies.aspx", "tester2", "secret2");

        // No sign-in is made here, so the report page is reached without a session.
        Browser report = new Browser();
        await report.Get("internalpages/ViewReport.aspx");
        Assert.Contains(EntryPageTests.Submitted(report), row => row.Contains(kept) && row.Contains("<td>tester1</td>"));
        Assert.Contains(EntryPageTests.Submitted(report), row => row.Contains(other) && row.Contains("<td>tester2</td>"));
        Assert.DoesNotContain(inactive, report.Html);

        // The button named btnlogin on this page leads to the report home, not to a sign-in.
        await report.Post(("btnlogin", "Report home"));
        Assert.EndsWith("/internalpages/ReportHome.aspx", report.Url.AbsolutePath);
        Assert.Contains("href=\"ViewReport.aspx\"", report.Html);
    }
}
