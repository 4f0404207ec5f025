/*
 * Lists the states a queued request can report, such as canceled or timed out.
 */
namespace Evrario
{
    public enum QueueStatus
    {
        NEW_REQUEST,
        IN_PROGRESS,
        CANCELED,
        TIMEOUT,
        ERROR,
        REPEAT,
        FINISHED,
        REFRESH
    }
}
