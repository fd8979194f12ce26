/*
 * Produces an image provider from input data; the interface is contravariant in that input.
 */
using ElbeRix.Flow.Designer.StepConfiguration;namespace ElbeRix.Flow.Designer.IconPicker
{
    public interface IIconRenderer<in TInput>
    {
        ImageProvider GetImageProvider(TInput data);
    }
}
