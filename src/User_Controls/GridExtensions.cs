/*
 * Applies a colour scheme chosen by style name to the order book's grids, and exports a grid's
 * visible cells to a spreadsheet. The TreeGridView and NDataGridView extension methods both
 * forward to the same private helpers typed on DataGridView, so the two grid kinds behave alike.
 * Colouring looks up a header back colour from a fixed table of style names, then picks a dark
 * palette or a light one for the rows. Export asks for a file name first and writes nothing if the
 * dialog is cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GALNOTIA.ExpandableDataGridView;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA
{
    /// <summary>
    /// Colours of the order book and positions grids for the main window's style, and the order
    /// book's export.
    /// </summary>
    public static class GridExtensions
    {
        public static void UpdateTreeGridViewColors(this TreeGridView grid, string style)
        {
            ApplyStyleColors(grid, style);
        }

        public static void UpdateGridColors(this NDataGridView grid, string style)
        {
            ApplyStyleColors(grid, style);
        }

        /// <summary>
        /// Rows keep the market watch's colours (white, selection white smoke) except in DarkTheme;
        /// the header takes the style's back colour. An unknown style leaves the header as it is.
        /// </summary>
        private static void ApplyStyleColors(DataGridView grid, string style)
        {
            Color header;
            // Names must match exactly, including case. Any other string returns before anything
            // changes, so rows, background and grid lines keep their previous colours as well.
            switch (style)
            {
                case "Office2007Blue": header = Color.FromArgb(183, 215, 255); break;
                case "Office2007Silver": header = Color.FromArgb(149, 147, 177); break;
                case "WindowsDefault": header = Color.FromArgb(208, 208, 208); break;
                case "WindowsVista": header = Color.FromArgb(158, 158, 158); break;
                case "DarkTheme": header = Color.FromArgb(45, 45, 45); break;
                default: return;
            }
            // While header visual styles are on, the platform theme draws the headers and the
            // BackColor set next would not show.
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor = header;
            if (style == "DarkTheme")
            {
                grid.BackgroundColor = Color.FromArgb(34, 34, 34);
                grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
                grid.DefaultCellStyle.BackColor = Color.FromArgb(34, 34, 34);
                grid.DefaultCellStyle.ForeColor = Color.White;
                grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(65, 65, 65);
                grid.DefaultCellStyle.SelectionForeColor = Color.White;
            }
            else
            {
                grid.BackgroundColor = Color.White;
                grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.Black;
                grid.DefaultCellStyle.BackColor = Color.White;
                grid.DefaultCellStyle.ForeColor = Color.Black;
                grid.DefaultCellStyle.SelectionBackColor = Color.WhiteSmoke;
                grid.DefaultCellStyle.SelectionForeColor = Color.Black;
            }
            // Grid lines are the same dark grey in every style, dark or light.
            grid.GridColor = Color.FromArgb(65, 65, 65);
        }

        public static void WriteToExcel(this TreeGridView grid)
        {
            WriteGridToExcel(grid);
        }

        public static void WriteToExcel(this NDataGridView grid)
        {
            WriteGridToExcel(grid);
        }

        /// <summary>
        /// Writes the grid's visible columns (header row first) and its visible rows to a
        /// spreadsheet file that the user names.
        /// </summary>
        private static void WriteGridToExcel(DataGridView grid)
        {
            string fileName;
            // The suggested file name is the grid's Name, for example "dgvPending" for the pending
            // orders grid.
            using (var dialog = new SaveFileDialog { Filter = "Excel files (*.xls)|*.xls|CSV files (*.csv)|*.csv", FileName = grid.Name })
            {
                // Cancelling returns here, before any Excel instance is created.
                if (dialog.ShowDialog() != DialogResult.OK) return;
                fileName = dialog.FileName;
            }
            try
            {
                var app = new Microsoft.Office.Interop.Excel.Application();
                var workbook = app.Workbooks.Add(1);
                var sheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];
                // Excel cell indexes start at 1. Row 1 holds the headers, so data rows start at 2.
                int col = 1;
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    if (!column.Visible) continue;
                    sheet.Cells[1, col++] = column.HeaderText;
                }
                int row = 2;
                foreach (DataGridViewRow gridRow in grid.Rows)
                {
                    if (!gridRow.Visible) continue;
                    col = 1;
                    foreach (DataGridViewColumn column in grid.Columns)
                    {
                        if (!column.Visible) continue;
                        // The value is read by column.Index while col counts only visible columns,
                        // so hidden columns leave no gaps. For example, if grid column 0 is
                        // hidden, grid column 1 is written to sheet column 1. Convert.ToString
                        // turns a null cell value into an empty string.
                        sheet.Cells[row, col++] = Convert.ToString(gridRow.Cells[column.Index].Value);
                    }
                    row++;
                }
                workbook.SaveAs(fileName);
                workbook.Close();
                app.Quit();
            }
            catch (Exception ex)
            {
                // Any exception raised between starting Excel and saving ends up here. It is shown
                // to the user in a message box and the export is not retried.
                MessageBox.Show("Export failed: " + ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
