using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Interfaces
{
    public interface IRealignableForm
    {
        /// <summary>
        /// gets the form top location point
        /// </summary>
        Point FormLocationPoint();

        int Width { get; set; }
        int Height { get; set; }
        Point Location { get; set; }
        DialogResult ShowDialog();
    }
}
