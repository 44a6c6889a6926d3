<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head>
    <title>Reports</title>
</head>
<body>
    <h2>Reports</h2>
    <p><a href="ViewReport.aspx">Water bodies report</a></p>
</body>
</html>
