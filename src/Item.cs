/*
 * Item extends Utility and offers a parameterless constructor.
 */
using System.Data.SqlTypes;
using System.Web;
using System.Web.SessionState;

namespace Serf {
    public partial class Item : Utility {

        /// <summary>
        /// Body is empty, adding no setup.
        /// </summary>
        public Item() {
        }
    }
}
