/*
 * Declares two toolbox controls, GetEmail and EmailGrid, each linked by its Designer attribute to
 * a designer class. Their Render overrides have empty bodies, so at run time neither control
 * writes markup or renders child controls. In design view each designer returns a fixed h3 heading
 * carrying the control's name, so the control can be seen and selected.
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
            ToolboxData("<{0}:GetEmail runat=server></{0}:GetEmail>"),
            Description("Serf GetEmail control."),
            Designer(typeof(SerfGetEmailDesigner))
            ]
        public class GetEmail : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfGetEmailDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>GetEmail</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:EmailGrid runat=server></{0}:EmailGrid>"),
            Description("Serf EmailGrid control."),
            Designer(typeof(SerfEmailGridDesigner))
            ]
        public class EmailGrid : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfEmailGridDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>EmailGrid</h3>";
            }
        }
}
