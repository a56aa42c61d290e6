/*
 * Declares class-wide storage for a single GamerAccess reference.
 */
using UnityEngine;

namespace Telvanex.A7
{
    public partial class GamerAccess
    {
        /// <summary>
        /// Static, so one shared reference; null until assigned.
        /// </summary>
        private static GamerAccess _instance;
    }
}
