
namespace ElbeRix.Flow.Designer.Layout.Card
{
    internal class LayoutItem
    {
        /// <summary>
        /// The constructor has no body and the class holds no state.
        /// </summary>
        public LayoutItem()
        {

        }
    }
}
