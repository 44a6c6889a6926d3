<%@ Page Language="C#" Inherits="ViewReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Water bodies report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Water bodies report</h2>
        <asp:Panel ID="panelgrid" runat="server">
            <asp:GridView ID="Gridview2" runat="server" />
        </asp:Panel>
        <p><asp:Button ID="btnlogin" runat="server" Text="Report home" OnClick="btnlogin_Click" /></p>
    </form>
</body>
</html>
