/*
 * Declares one part of a partial class that derives from Utility.
 */
using System.Xml.Serialization;

namespace Serf
{
    public partial class Translations : Utility
    {
        /// <summary>
        /// Empty body, so only the implicit base constructor runs.
        /// </summary>
        public Translations()
        {
        }
    }
}
