/*
 * Two safety levels: Safe is zero and Not is one.
 */
namespace PCSpeedUp
{
    public enum LevelSafety
    {
        Safe = 0,
        Not
    }
}
