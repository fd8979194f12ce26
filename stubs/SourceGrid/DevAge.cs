// Stand-in for the DevAge namespaces shipped with SourceGrid: value conversion events, bound lists,
// visual elements that draw a cell, and the etched Line control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevAge.ComponentModel
{
    public enum ConvertingStatus { Continue, Completed, Error }

    public class ConvertingObjectEventArgs : EventArgs
    {
        public ConvertingObjectEventArgs(object value, Type destinationType)
        {
            Value = value;
            DestinationType = destinationType;
        }

        public object Value { get; set; }
        public Type DestinationType { get; set; }
        public ConvertingStatus ConvertingStatus { get; set; } = ConvertingStatus.Continue;
    }

    /// <summary>A list a DataGrid shows, one row per item.</summary>
    public interface IBoundList
    {
        int Count { get; }
        object this[int index] { get; }
    }

    /// <summary>
    /// This list gives only Count and a read-only indexer and raises no change notice. DevAge's
    /// BoundList in SourceGrid can also add, remove and edit items and reports list changes. A grid
    /// over this list therefore shows a changed list only on its next paint, and updates its scroll
    /// range only when DataSource is set again or the grid is resized.
    /// </summary>
    public class BoundList<T> : IBoundList
    {
        private readonly IList<T> list;
        public BoundList(IList<T> list) => this.list = list;
        public int Count => list.Count;
        public object this[int index] => list[index];
    }
}

namespace DevAge.Drawing
{
    public enum ContentAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    public enum CheckBoxState { Undefined, Unchecked, Checked, Indeterminate }

    /// <summary>Where an element sits in its area; with stretch it fills the area.</summary>
    public class AnchorArea
    {
        public AnchorArea(ContentAlignment alignment, bool stretch)
        {
            Alignment = alignment;
            Stretch = stretch;
        }

        public ContentAlignment Alignment { get; }
        public bool Stretch { get; }

        internal RectangleF Place(RectangleF area, SizeF size)
        {
            if (Stretch) return area;
            var name = Alignment.ToString();
            var x = name.EndsWith("Left") ? area.X : name.EndsWith("Right") ? area.Right - size.Width : area.X + (area.Width - size.Width) / 2;
            var y = name.StartsWith("Top") ? area.Y : name.StartsWith("Bottom") ? area.Bottom - size.Height : area.Y + (area.Height - size.Height) / 2;
            return new RectangleF(x, y, Math.Min(size.Width, area.Width), Math.Min(size.Height, area.Height));
        }
    }

    public interface IVisualElement
    {
        AnchorArea AnchorArea { get; set; }
        void Draw(Graphics graphics, RectangleF area);
    }
}

namespace DevAge.Drawing.VisualElements
{
    public abstract class VisualElementBase : IVisualElement
    {
        public AnchorArea AnchorArea { get; set; }
        public abstract void Draw(Graphics graphics, RectangleF area);
    }

    public class BackgroundSolid : VisualElementBase
    {
        public BackgroundSolid(Color backColor) => BackColor = backColor;
        public Color BackColor { get; set; }

        public override void Draw(Graphics graphics, RectangleF area)
        {
            using (var brush = new SolidBrush(BackColor)) graphics.FillRectangle(brush, area);
        }
    }

    public class Text : VisualElementBase
    {
        public string Value { get; set; }
        public Color ForeColor { get; set; } = SystemColors.ControlText;
        public Font Font { get; set; }

        public override void Draw(Graphics graphics, RectangleF area)
        {
            if (string.IsNullOrEmpty(Value)) return;
            var font = Font ?? Control.DefaultFont;
            var inner = RectangleF.Inflate(area, -2, 0);
            var size = graphics.MeasureString(Value, font);
            var place = (AnchorArea ?? new AnchorArea(ContentAlignment.MiddleLeft, false)).Place(inner, size);
            using (var brush = new SolidBrush(ForeColor))
            using (var format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            {
                graphics.DrawString(Value, font, brush, place, format);
            }
        }
    }

    public class DropDownButton : VisualElementBase
    {
        public override void Draw(Graphics graphics, RectangleF area)
        {
            var size = new SizeF(Math.Min(16, area.Width), Math.Min(area.Height, 18));
            var place = Rectangle.Round((AnchorArea ?? new AnchorArea(ContentAlignment.MiddleRight, false)).Place(area, size));
            ControlPaint.DrawComboButton(graphics, place, ButtonState.Normal);
        }
    }

    public class CheckBox : VisualElementBase
    {
        public CheckBoxState CheckBoxState { get; set; }

        public override void Draw(Graphics graphics, RectangleF area)
        {
            var place = Rectangle.Round((AnchorArea ?? new AnchorArea(ContentAlignment.MiddleCenter, false)).Place(area, new SizeF(13, 13)));
            var state = CheckBoxState == CheckBoxState.Checked ? ButtonState.Checked
                : CheckBoxState == CheckBoxState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
            ControlPaint.DrawCheckBox(graphics, place, state | ButtonState.Flat);
        }
    }
}

namespace DevAge.Windows.Forms
{
    public enum LineStyle { Horizontal, Vertical }

    /// <summary>An etched separator line: one line in the first colour and one beside it in the second.</summary>
    public class Line : Control
    {
        public Line()
        {
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public LineStyle LineStyle { get; set; } = LineStyle.Horizontal;
        public DashStyle DashStyle { get; set; } = DashStyle.Solid;
        public Color FirstColor { get; set; } = SystemColors.ControlDark;
        public Color SecondColor { get; set; } = SystemColors.ControlLightLight;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var first = new Pen(FirstColor) { DashStyle = DashStyle })
            using (var second = new Pen(SecondColor) { DashStyle = DashStyle })
            {
                if (LineStyle == LineStyle.Horizontal)
                {
                    e.Graphics.DrawLine(first, 0, 0, Width, 0);
                    e.Graphics.DrawLine(second, 0, 1, Width, 1);
                }
                else
                {
                    e.Graphics.DrawLine(first, 0, 0, 0, Height);
                    e.Graphics.DrawLine(second, 1, 0, 1, Height);
                }
            }
        }
    }
}
