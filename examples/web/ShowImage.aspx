<%@ Page Language="C#" %>
<%@ Import Namespace="Gartavan.ImageKit" %>
<script runat="server">
    // Shows img/sample.png through IkStream. ?raw=1 loads it from bytes instead (the handler then
    // reads them from the session); ?save=1 also saves it as img/saved.png through the control.
    void Page_Load(object sender, EventArgs e)
    {
        if (Request["raw"] != null)
        {
            IK1.LoadRawDataFromFile();
            IK1.LoadImageFromRawData(LoadFileType.RawData);
        }
        else
        {
            IK1.LoadImageFromFile(LoadFileType.NOT_DIALOG);
        }
        if (Request["save"] != null) IK1.SaveImageToFile(SaveFileType.PNG, "~/img/saved.png");
        Status.Text = IK1.ErrorStatus.ToString();
    }
</script>
<html><body><form runat="server">
<ik:ImageKit id="IK1" runat="server" Url="~/img/sample.png" Width="400" Height="300" DisplayMode="Scale" BrowserImageFormat="png" />
<asp:Label id="Status" runat="server" />
</form></body></html>
