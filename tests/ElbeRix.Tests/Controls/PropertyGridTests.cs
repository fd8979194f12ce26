/*
 * Edits the properties of a plain object through ReflectingPropertyGridAdapter, using the text
 * boxes its items create. A successful edit writes the property, calls the callback registered for
 * that property, and raises PropertyChanged with the new value. Text that does not parse as the
 * property's type leaves the property as it was.
 */
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using Xunit;

namespace ElbeRix.Tests.Controls
{
    public class PropertyGridTests
    {
        public class Sample
        {
            public string Name { get; set; } = "a";

            public int Count { get; set; } = 1;
        }

        [Fact]
        public void AnEditedValueIsWrittenAndAnnouncedAndAnUnparsableOneIsNot()
        {
            var owner = new Sample();
            object notified = null, changed = null;
            var adapter = new ReflectingPropertyGridAdapter(owner, null);
            adapter.RegisterForPropertyChangeNotification(nameof(Sample.Name), v => notified = v);
            adapter.PropertyChanged += (s, v) => changed = v;
            // The adapter is attached to a grid while the edits happen, but the edit controls are
            // created directly from the adapter's items.
            using (var grid = new AmazingPropertyGrid { PropertyGridAdapter = adapter })
            {
                var nameBox = (TextBox)adapter.GetItem(typeof(Sample).GetProperty(nameof(Sample.Name))).CreateControl();
                // Setting Text alone commits the edit, with no focus change or key press.
                nameBox.Text = "b";
                Assert.Equal("b", owner.Name);
                Assert.Equal("b", notified);
                Assert.Equal("b", changed);

                var countBox = (TextBox)adapter.GetItem(typeof(Sample).GetProperty(nameof(Sample.Count))).CreateControl();
                countBox.Text = "7";
                Assert.Equal(7, owner.Count);
                // "seven" cannot be parsed as an int, so Count keeps the 7 from the previous edit.
                countBox.Text = "seven";
                Assert.Equal(7, owner.Count);
            }
        }
    }
}
