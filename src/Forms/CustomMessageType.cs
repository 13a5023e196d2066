/*
 * Four message kinds, with implicit values 0 to 3 in declaration order.
 */
using System.Windows.Forms;

namespace DalriZo.Forms
{
    public enum CustomMessageType
    {
        Information,
        Warning,
        Error,
        Success
    }
}
