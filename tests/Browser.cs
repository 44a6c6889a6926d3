using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// One test at a time: a test counts the database sessions that the site holds open.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A browser on the running site: keeps the session cookie, follows redirects, and posts a page's
// form back with its hidden fields and text boxes as they stand, changed by the fields given.
public sealed class Browser
{
    /// <summary>
    /// The cookie container makes each Browser its own signed-in session. The handler follows
    /// redirects by default, so Url and Html describe the final page.
    /// </summary>
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/")
    };

    public string Html { get; private set; } = "";
    public Uri Url { get; private set; }

    public static async Task<Browser> SignIn(string user, string password)
    {
        Browser browser = new Browser();
        await browser.Get("Login.aspx");
        await browser.Post(("txtuserid", user), ("txtpassword", password), ("btnlogin", "Login"));
        return browser;
    }

    public async Task Get(string path)
    {
        await Read(await client.GetAsync(path));
    }

    public async Task Post(params (string Name, string Value)[] fields)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        // Only tags written "<input " with double-quoted attributes are picked up. Checkboxes,
        // selects and textareas are never posted back.
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
        {
            string type = Attribute(input.Value, "type");
            if (type == "hidden" || type == "text" || type == "password")
                form[Attribute(input.Value, "name")] = Attribute(input.Value, "value");
        }
        // Given fields are applied last, so they override page values and can add names the page
        // lacks, such as __EVENTTARGET.
        foreach ((string name, string value) in fields)
            form[name] = value;
        // Only the first form's action is used. An empty action resolves to the current Url.
        string action = Attribute(Regex.Match(Html, "<form [^>]*>").Value, "action");
        await Read(await client.PostAsync(new Uri(Url, action), new FormUrlEncodedContent(form)));
    }

    // The values of the text boxes whose names end in the given ID, in page order.
    public List<string> Boxes(string id)
    {
        List<string> values = new List<string>();
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
            if (Attribute(input.Value, "name").EndsWith("$" + id))
                values.Add(Attribute(input.Value, "value"));
        return values;
    }

    // The full name of the first input whose name ends in the given ID.
    public string Field(string id)
    {
        // Returns "" when no name matches.
        return Regex.Match(Html, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
    }

    public bool Alerts(string message)
    {
        // Matches only an exact alert('...') call with single quotes.
        return Html.Contains("alert('" + message + "')");
    }

    static string Attribute(string tag, string name)
    {
        // The leading \s stops a match on the tail of a longer attribute name. A missing attribute
        // gives "".
        return WebUtility.HtmlDecode(Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"").Groups[1].Value);
    }

    async Task Read(HttpResponseMessage response)
    {
        Url = response.RequestMessage.RequestUri;
        Html = await response.Content.ReadAsStringAsync();
        // The assert comes after the read, so a failure message carries the page body.
        Assert.True(response.IsSuccessStatusCode, Url + ": " + (int)response.StatusCode + "\n" + Html);
    }
}
