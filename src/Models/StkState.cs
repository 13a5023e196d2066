/*
 * The stages of an M-Pesa STK push as the checkout screen shows them.
 */
namespace DalriZo.Models
{
    public enum StkState
    {
        Ready,
        Sending,
        Waiting,
        Success,
        Failed,
        TimedOut,
        Cancelled
    }
}
