<%@ Page Language="C#" Inherits="Home" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>Home</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Water Bodies</h2>
        <p><asp:HyperLink ID="hyplnk1" runat="server" NavigateUrl="Add.aspx" Text="Water bodies" /></p>
        <p><asp:HyperLink ID="hyplnk2" runat="server" NavigateUrl="WaterBodies.aspx" Text="Water bodies (second form)" /></p>
        <p><asp:HyperLink ID="hyplnk3" runat="server" NavigateUrl="WaterBodiesPark.aspx" Text="Water needs of parks" /></p>
        <asp:Button ID="btnlogout" runat="server" Text="Logout" OnClick="btnlogout_Click" />
    </form>
</body>
</html>
