<%@ Page Language="C#" %>
<%@ Import Namespace="Gartavan.ImageKit" %>
<script runat="server">
    // The image at its actual size in IK1, with an overview of it in the linked pan window PW1.
    void Page_Load(object sender, EventArgs e)
    {
        IK1.LoadImageFromFile(LoadFileType.NOT_DIALOG);
        IK1.Link = PW1;
        IK1.ShowPanWindow();
    }
</script>
<html><body><form runat="server">
<ik:ImageKit id="IK1" runat="server" Url="~/img/sample.png" Width="60" Height="40" DisplayMode="ActualSize" />
<ik:PanWindow id="PW1" runat="server" Width="120" Height="120" />
</form></body></html>
