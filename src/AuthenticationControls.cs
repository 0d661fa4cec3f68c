/*
 * Declares four toolbox controls, Authenticator, Logon, Logout and Password, each tied through its
 * Designer attribute to a designer class. At run time every Render override has an empty body, so
 * none of these controls writes markup. In a visual designer the paired designer's
 * GetDesignTimeHtml returns a fixed h3 heading with the control's name, which keeps the control
 * visible and selectable. The ToolboxData attribute supplies the tag the toolbox inserts, with {0}
 * replaced by the registered tag prefix.
 */
namespace Serf
{
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;

    [ 
            ToolboxData("<{0}:Authenticator runat=server></{0}:Authenticator>"),
            Description("Serf Authenticator control."),
            Designer(typeof(SerfAuthenticatorDesigner))
            ]
        public class Authenticator : System.Web.UI.Control
        {
            /// <summary>
            /// Overriding Render without calling the base also skips rendering child controls, so
            /// nothing placed inside the control's tags reaches the response.
            /// </summary>
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfAuthenticatorDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                // The design-time markup is fixed because the control exposes no properties that
                // could change it.
                return "<h3>Authenticator</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:Logon runat=server></{0}:Logon>"),
            Description("Serf Logon control."),
            Designer(typeof(SerfLogonDesigner))
            ]
        public class Logon : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfLogonDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Logon</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:Logout runat=server></{0}:Logout>"),
            Description("Serf Logout control."),
            Designer(typeof(SerfLogoutDesigner))
            ]
        public class Logout : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfLogoutDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Logout</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:Password runat=server></{0}:Password>"),
            Description("Serf Password control."),
            Designer(typeof(SerfPasswordDesigner))
            ]
        public class Password : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfPasswordDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Password</h3>";
            }
        }
}
