<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="src/Default.aspx.cs" Inherits="ElbeRix.Flow.Server.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ElbeRix Flow Server</title>
</head>
<body>
    <form id="formServerData" runat="server">
        <h1 id="InstallationName" runat="server"></h1>
        <p id="InstallationVersion" runat="server"></p>
        <asp:Image ID="ServerQRCode" runat="server" AlternateText="Server address" />
        <p>PIN: <span id="PinCode" runat="server"></span></p>
    </form>
</body>
</html>
