/*
 * Builds two sample tables and turns each one into a Caption/Tag field table that lists its column
 * names, then hands those field tables to the toolbar as its find entities. When the entity
 * changes, the grid is bound to the matching table's default view with its filter cleared. When Go
 * is raised, the event's filter expression is applied to that view and the number of matching rows
 * is reported back to the toolbar.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace Obtaza.MxRules.Win.Controls.Example
{
	/// <summary>
	/// A host for MxrFindToolbar: two entities with sample rows, shown in a grid that Go filters.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Columns are added untyped, so they hold strings, and each row's values fill the columns
		/// in order.
		/// </summary>
		private static DataTable Table(string name, string[] columns, params object[][] rows)
		{
			DataTable dt = new DataTable(name);
			foreach (string column in columns)
				dt.Columns.Add(column);
			foreach (object[] row in rows)
				dt.Rows.Add(row);
			return dt;
		}

		[STAThread]
		static void Main()
		{
			DataTable[] data = {
				Table("Customers", new[] { "Name", "City" },
					new object[] { "Ann Lee", "Paris" }, new object[] { "Bob Stone", "Rome" }, new object[] { "Cy O'Hara", "Paris" }),
				Table("Orders", new[] { "OrderNo", "Product" },
					new object[] { "1001", "Lamp" }, new object[] { "1002", "Desk" }, new object[] { "1003", "Lamp" }) };
			ArrayList entities = new ArrayList();
			foreach (DataTable dt in data)
			{
				// Caption and Tag are both the column name, so the field the toolbar filters on is
				// a real column of the shown view.
				DataTable fields = Table(dt.TableName, new[] { "Caption", "Tag" });
				foreach (DataColumn column in dt.Columns)
					fields.Rows.Add(column.ColumnName, column.ColumnName);
				entities.Add(fields);
			}

			Form form = new Form();
			form.Text = "Find toolbar example";
			form.Width = 700;
			DataGridView grid = new DataGridView();
			grid.Dock = DockStyle.Fill;
			grid.ReadOnly = true;
			MxrFindToolbar toolbar = new MxrFindToolbar();
			toolbar.Dock = DockStyle.Top;
			// Docking follows reverse add order, so the toolbar added last takes the top and the
			// grid fills what is left.
			form.Controls.Add(grid);
			form.Controls.Add(toolbar);

			toolbar.FindEntityChange += delegate
			{
				// The entity index can index data directly because entities was built in the same
				// order.
				DataView view = data[toolbar.CurrentFindEntityIndex].DefaultView;
				// Clearing the filter stops an earlier Go's filter from hiding rows in the newly
				// shown entity.
				view.RowFilter = "";
				grid.DataSource = view;
				toolbar.ClearResultCount();
			};
			toolbar.Go += delegate(object sender, MxrFindToolbar.MxrToolbarEventArgs e)
			{
				DataView view = data[toolbar.CurrentFindEntityIndex].DefaultView;
				view.RowFilter = e.FilterExpression;
				toolbar.SetResultCount(view.Count);
			};
			toolbar.FindEntities = entities;

			Application.Run(form);
		}
	}
}
