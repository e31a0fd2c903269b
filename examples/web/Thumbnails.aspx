<%@ Page Language="C#" %>
<script runat="server">
    // A gallery of the images in img/, cached in thumbs/; a click names the file and page clicked.
    void T1_Click(object sender, EventArgs e)
    {
        Clicked.Text = T1.FileName + " " + T1.PageOfMultiPageImage;
    }
</script>
<html><body><form runat="server">
<tn:Thumbnail id="T1" runat="server" ImageDirectory="~/img" ThumbnailImageDirectory="~/thumbs" ImageFileExtension="png;jpg" ColumnNumber="3" RowNumber="2" OnClick="T1_Click" />
<asp:Label id="Clicked" runat="server" />
</form></body></html>
