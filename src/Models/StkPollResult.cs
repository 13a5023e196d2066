/*
 * What one status query of an STK push found.
 */
namespace DalriZo.Models
{
    public enum StkPollResult
    {
        Pending,
        Success,
        Failed
    }
}
