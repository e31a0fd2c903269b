/*
 * Renders a postback control as a button, a link or plain text depending on Mode, and on postback
 * hands the click to the Thumbnail in ClickTarget along with Text_Event and Number. Mode,
 * Text_Event, Text_Show and Number persist in ViewState under keys taken from StringTable.
 * ClickTarget is a plain field, so it must be assigned on each request before postback events are
 * raised.
 */
namespace App.Controls
{
    using Gartavan.ImageKit.Web;
    using System;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [ToolboxData("<{0}:HyperButton runat=server></{0}:HyperButton>")]
    internal class HyperButton : System.Web.UI.Control, IPostBackEventHandler
    {
        public Gartavan.ImageKit.Web.Thumbnail ClickTarget;

        public virtual Gartavan.ImageKit.Web.ButtonMode Mode
        {
            get
            {
                // An unset Mode reads as Hyperlink, so a fresh control renders as a link.
                object stored = this.ViewState[StringTable.ModeKey()];
                if (stored == null)
                {
                    return Gartavan.ImageKit.Web.ButtonMode.Hyperlink;
                }
                return (Gartavan.ImageKit.Web.ButtonMode) stored;
            }
            set
            {
                this.ViewState[StringTable.ModeKey()] = value;
            }
        }

        public virtual string Text_Event
        {
            get
            {
                object stored = this.ViewState[StringTable.TextEventKey()];
                if (stored == null)
                {
                    return string.Empty;
                }
                return (string) stored;
            }
            set
            {
                this.ViewState[StringTable.TextEventKey()] = value;
            }
        }

        public virtual string Text_Show
        {
            get
            {
                object stored = this.ViewState[StringTable.TextShowKey()];
                if (stored == null)
                {
                    return string.Empty;
                }
                return (string) stored;
            }
            set
            {
                this.ViewState[StringTable.TextShowKey()] = value;
            }
        }

        public virtual int Number
        {
            get
            {
                object stored = this.ViewState[StringTable.NumberKey()];
                if (stored == null)
                {
                    return 0;
                }
                // The value is read back through ToString and Convert.ToInt32; the setter stores
                // an int, which round-trips, e.g. 7 becomes "7" and then 7 again.
                return Convert.ToInt32(stored.ToString());
            }
            set
            {
                this.ViewState[StringTable.NumberKey()] = value;
            }
        }

        public void RaisePostBackEvent(string argument)
        {
            // The argument is ignored. Text_Event is read straight from ViewState, so when it was
            // never set it arrives as null rather than the empty string the property returns. A
            // null ClickTarget throws NullReferenceException here.
            this.ClickTarget.OnClick(new EventArgs(), (string) this.ViewState[StringTable.TextEventKey()], this.Number);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // Throws HttpException unless the control sits inside a server-side form, which both
            // the button and the link postbacks need.
            this.Page.VerifyRenderingInServerForm(this);
            if (this.Mode == Gartavan.ImageKit.Web.ButtonMode.Button)
            {
                writer.Write(StringTable.ButtonOpenTag());
                // The page matches posted keys against UniqueID to find this
                // IPostBackEventHandler, which is how a click reaches RaisePostBackEvent.
                writer.Write(StringTable.ButtonNameAttr() + this.UniqueID + StringTable.ButtonSeparator());
                writer.Write(StringTable.ButtonValueAttr() + this.UniqueID + StringTable.ButtonSeparator());
                writer.Write(StringTable.ButtonTextAttr() + this.Text_Show + StringTable.ButtonSeparator());
                writer.Write(StringTable.ButtonCloseTag());
            }
            else if (this.Mode == Gartavan.ImageKit.Web.ButtonMode.Hyperlink)
            {
                writer.Write(StringTable.LinkOpenTag());
                // Produces a script URL that posts back to this control with an empty argument.
                writer.Write(this.Page.GetPostBackClientHyperlink(this, ""));
                writer.Write(StringTable.LinkSeparator() + this.Text_Show + StringTable.LinkCloseTag());
            }
            else if (this.Mode == Gartavan.ImageKit.Web.ButtonMode.Label)
            {
                // Label mode emits Text_Show alone; None matches no branch and adds nothing after
                // the children.
                writer.Write(this.Text_Show);
            }
        }
    }
}
