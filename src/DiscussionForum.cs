/*
 * Declares the Forum toolbox control, backed by the DiscussionForum class, whose empty Render
 * writes nothing and skips its child controls at run time, together with a designer that shows a
 * fixed DiscussionForum heading in design view.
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
            ToolboxData("<{0}:Forum runat=server></{0}:Forum>"),
            Description("Serf Forum control."),
            Designer(typeof(SerfDiscussionForumDesigner))
            ]
        public class DiscussionForum : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfDiscussionForumDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>DiscussionForum</h3>";
            }
        }
}
