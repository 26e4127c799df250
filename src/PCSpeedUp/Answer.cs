/*
 * Lists four answer values, with NULL as the zero default.
 */
namespace PCSpeedUp
{
    public enum Answer
    {
        NULL = 0,
        TRUE,
        FALSE,
        NONE
    }
}
