using System.Reflection;
using System.Windows.Forms;

namespace GALNOTIA
{
    /// <summary>
    /// Extension methods shared by the windows of the program.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Turns double buffering of a grid on or off. DataGridView keeps DoubleBuffered protected,
        /// so it is set through reflection; buffered grids repaint live prices without flicker.
        /// </summary>
        public static void DoubleBuffered(this DataGridView grid, bool setting)
        {
            PropertyInfo property = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            property.SetValue(grid, setting, null);
        }
    }
}
