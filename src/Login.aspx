<%@ Page Language="C#" Inherits="Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Sign in</title>
</head>
<body>
    <form id="form1" runat="server">
        <h2>Water Bodies: sign in</h2>
        <p>User Id: <asp:TextBox ID="txtuserid" runat="server" /></p>
        <p>Password: <asp:TextBox ID="txtpassword" runat="server" TextMode="Password" /></p>
        <asp:Button ID="btnlogin" runat="server" Text="Login" OnClick="btnlogin_Click" />
    </form>
</body>
</html>
