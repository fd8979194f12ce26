/*
 * Kinds of arrow that can connect items on the workflow canvas.
 */
namespace ElbeRix.Flow.Designer.Data
{
    public enum ArrowType
    {
        Sequence,
        Data,
        Association,
        BezierSequence
    }
}
