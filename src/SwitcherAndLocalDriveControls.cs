/*
 * Declares three toolbox controls whose designers show a fixed h3 heading in design view. Switcher
 * and GetLocalDrive render nothing at run time. LocalDrive's Render fetches the visitor's state
 * values through Utility, passing the client host address under the URL key. For a nonzero user ID
 * it writes whatever GetCdInfo returns for that ID straight to the output.
 */
namespace Serf
{
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;

    [ 
            ToolboxData("<{0}:Switcher runat=server></{0}:Switcher>"),
            Description("Serf Switcher control."),
            Designer(typeof(SerfSwitcherDesigner))
            ]
        public class Switcher : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfSwitcherDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>Switcher</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:GetLocalDrive runat=server></{0}:GetLocalDrive>"),
            Description("Serf GetLocalDrive control."),
            Designer(typeof(SerfGetLocalDriveDesigner))
            ]
        public class GetLocalDrive : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
            }
        }

        public class SerfGetLocalDriveDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>GetLocalDrive</h3>";
            }
        }

    [ 
            ToolboxData("<{0}:LocalDrive runat=server></{0}:LocalDrive>"),
            Description("Serf LocalDrive control."),
            Designer(typeof(SerfLocalDriveDesigner))
            ]
        public class LocalDrive : System.Web.UI.Control
        {
            protected override void  Render (HtmlTextWriter output)
            {
                Utility utl;
                Hashtable ht;
                int iUserID;
                short iType;
                short iChosenLevel;
                int iCourse;
                int iSyllabus;
                int iEvent;
                int iStyle;
                int iCalendar;
                utl = new Utility();
                ht = new Hashtable();
                iUserID = 0;
                Hashtable userHash2;
                userHash2 = new Hashtable();
                // the visitor's States row is found by the address the controller keeps as URL
                ht.Add("URL",Context.Request.UserHostAddress);
                // A null or empty table skips the rest, and the control then writes nothing.
                userHash2 = utl.GetUserStateValuesFromStatesTable(ht,Context.Request);
                if (userHash2!=null) {
                    if (userHash2.Count > 0) {
                        // Each cast must match the boxed type exactly: shorts for iUserType and
                        // iChosenLevel, a long for lTime and ints for the rest. A mismatch throws
                        // InvalidCastException out of Render.
                        iUserID = (int)userHash2["iUserID"];
                        iType = (short)userHash2["iUserType"];
                        iChosenLevel = (short)userHash2["iChosenLevel"];
                        long lTime;
                        lTime = (long)userHash2["lTime"];
                        iCourse = (int)userHash2["iCourse"];
                        iSyllabus = (int)userHash2["iSyllabus"];
                        iEvent = (int)userHash2["iEvent"];
                        iStyle = (int)userHash2["iStyle"];
                        iCalendar = (int)userHash2["iCalendar"];
                        // Only a nonzero ID is added to ht and looked up; with ID 0, GetCdInfo is
                        // never called and the output stays empty.
                        if (iUserID!=0) {
                            // GetCdInfo reads the ID from ht next to the URL entry. HeadWriter
                            // passes it the same way, adding Course and Type as well.
                            ht.Add("ID", iUserID);
                            string sLocalDrive;
                            sLocalDrive = utl.GetCdInfo(ht);
                            output.Write(sLocalDrive);
                        }
                    }
                }
            }
    }

        public class SerfLocalDriveDesigner : ControlDesigner
        {
            public override string GetDesignTimeHtml()
            {
                return "<h3>LocalDrive</h3>";
            }
        }
}
