<%@ Page Language="C#" %>
<%@ Register TagPrefix="serf" Namespace="Serf" Assembly="Serf" %>
<%-- An example page that places Serf's web controls: HeadWriter writes the head that Serf
     builds for the visitor, LocalDrive the visitor's local drive setting, BodyWriter the screen
     for the command after "?". --%>
<html>
<head><serf:HeadWriter runat="server" /></head>
<body>
<p>Your local drive: <serf:LocalDrive runat="server" /></p>
<serf:BodyWriter runat="server" />
</body>
</html>
