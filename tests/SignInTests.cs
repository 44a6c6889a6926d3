/*
 * Sign-in is checked for a known user, for a wrong password that differs only in letter case, and
 * for the Home page's links and logout.
 */
using System.Threading.Tasks;
using Xunit;

// The users tester1 and tester2 are added by ./run.sh test, as README.md says.
public class SignInTests
{
    [Fact]
    public async Task KnownPairReachesHomeAndWrongPasswordStaysOnLogin()
    {
        Browser browser = await Browser.SignIn("tester1", "secret1");
        Assert.EndsWith("/Home.aspx", browser.Url.AbsolutePath);

        // The password "Secret1" differs from "secret1" only in case, and it must fail.
        Browser stranger = await Browser.SignIn("tester1", "Secret1");
        Assert.EndsWith("/Login.aspx", stranger.Url.AbsolutePath);
        Assert.True(stranger.Alerts("Invalid User Id or Password"));
    }

    [Fact]
    public async Task HomeLinksToTheEntryPagesAndLogoutLeadsToLogin()
    {
        Browser browser = await Browser.SignIn("tester1", "secret1");
        Assert.Contains("href=\"Add.aspx\"", browser.Html);
        Assert.Contains("href=\"WaterBodies.aspx\"", browser.Html);
        Assert.Contains("href=\"WaterBodiesPark.aspx\"", browser.Html);

        await browser.Post(("btnlogout", "Logout"));
        Assert.EndsWith("/Login.aspx", browser.Url.AbsolutePath);
    }
}
