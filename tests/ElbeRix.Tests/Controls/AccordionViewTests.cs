/*
 * Checks how AccordionView lays out panels it has been given. Collapsing marks every item
 * collapsed and shrinks it, expanding makes the items taller again, and items stay stacked top to
 * bottom without overlapping, also for an item added while the others are collapsed.
 */
using System.Windows.Forms;
using ElbeRix.Controls;
using Xunit;

namespace ElbeRix.Tests.Controls
{
    public class AccordionViewTests
    {
        [Fact]
        public void CollapseAllHidesEveryItemAndExpandAllShowsItAgain()
        {
            using (var view = new AccordionView())
            {
                view.Add("first", new Panel { Height = 80 });
                view.Add("second", new Panel { Height = 40 });
                Assert.Equal(2, view.Count);

                view.CollapseAll();
                Assert.True(view[0].Collapsed && view[1].Collapsed);
                // The collapsed height is kept so it can be compared with the height after
                // ExpandAll.
                var collapsedHeight = view[0].Height;

                view.ExpandAll();
                Assert.False(view[0].Collapsed);
                Assert.True(view[0].Height > collapsedHeight);
                // Once the first item grows again, the second item has to start at or below the
                // first item's bottom edge.
                Assert.True(view[1].Top >= view[0].Top + view[0].Height);
            }
        }

        [Fact]
        public void AnItemAddedAfterCollapsingGoesRightBelowTheLastItem()
        {
            using (var view = new AccordionView())
            {
                view.Add("first", new Panel { Height = 80 });
                view.Add("second", new Panel { Height = 40 });
                view.CollapseAll();

                // The new item's Top must equal the bottom of the collapsed second item, not the
                // spot it would take if the items were still expanded.
                view.Add("third", new Panel { Height = 40 });
                Assert.Equal(view[1].Top + view[1].Height, view[2].Top);
            }
        }
    }
}
