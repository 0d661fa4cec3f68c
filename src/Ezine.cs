/*
 * Declares the Ezine toolbox control, whose empty Render writes nothing and skips child controls
 * at run time, together with the designer that represents it in design view with a fixed Ezine
 * heading.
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
            ToolboxData("<{0}:Ezine runat=server></{0}:Ezine>"),
            Description("Serf Ezine control."),
            Designer(typeof(SerfEzineDesigner))
            ]
        public class Ezine : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
    }

        public class SerfEzineDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Ezine</h3>";
            }
        }
}
