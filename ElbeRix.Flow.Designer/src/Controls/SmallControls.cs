using System;
using System.Collections;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Controls
{
    /// <summary>A button that does not take the focus when clicked, so the control being edited keeps it.</summary>
    public class UnselectableButton : Button
    {
        public UnselectableButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }

    /// <summary>Sorts list view rows by the text of one column, ascending or descending (numbers as numbers).</summary>
    public class ListViewItemSorter : IComparer
    {
        public int SortColumn { get; set; }

        public SortOrder Order { get; set; } = SortOrder.None;

        public int Compare(object x, object y)
        {
            if (Order == SortOrder.None || !(x is ListViewItem a) || !(y is ListViewItem b))
                return 0;
            var textA = SortColumn < a.SubItems.Count ? a.SubItems[SortColumn].Text : string.Empty;
            var textB = SortColumn < b.SubItems.Count ? b.SubItems[SortColumn].Text : string.Empty;
            var result = double.TryParse(textA, out var numberA) && double.TryParse(textB, out var numberB)
                ? numberA.CompareTo(numberB)
                : string.Compare(textA, textB, StringComparison.CurrentCultureIgnoreCase);
            return Order == SortOrder.Descending ? -result : result;
        }
    }
}
