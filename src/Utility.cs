/*
 * Declares part of the partial Utility class, whose only member here is an empty public
 * constructor.
 */
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.ServiceProcess;

namespace Serf
{
    public partial class Utility
    {
        public Utility()
        {
        }
    }
}
