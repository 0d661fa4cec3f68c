/*
 * Declares three toolbox controls, Library, Uploader and Searcher, each tied through its Designer
 * attribute to a designer class. Every Render override has an empty body and does not call the
 * base, so at run time none of them writes markup or renders child controls. In design view each
 * designer's GetDesignTimeHtml returns a fixed h3 heading with the control's name.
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
            ToolboxData("<{0}:Library runat=server></{0}:Library>"),
            Description("Serf Library control."),
            Designer(typeof(SerfLibraryDesigner))
            ]
        public class Library : System.Web.UI.Control
        {
            /// <summary>
            /// Content placed between Library tags becomes child controls that this empty Render
            /// never outputs.
            /// </summary>
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfLibraryDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Library</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:Uploader runat=server></{0}:Uploader>"),
            Description("Serf Uploader control."),
            Designer(typeof(SerfUploaderDesigner))
            ]
        public class Uploader : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfUploaderDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Uploader</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:Searcher runat=server></{0}:Searcher>"),
            Description("Serf Searcher control."),
            Designer(typeof(SerfSearcherDesigner))
            ]
        public class Searcher : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfSearcherDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Searcher</h3>";
            }
        }
}
