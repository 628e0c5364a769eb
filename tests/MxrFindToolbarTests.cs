/*
 * xUnit tests drive MxrFindToolbar through its public members and through its first child control,
 * a ToolStrip whose items are found by name. Entity builds Caption/Tag tables, and
 * TwoEntityToolbar supplies Customers (Name/CustName, City/CustCity) and Orders (Number/OrderNo).
 * The checks cover the result-count label, picker filling, entity switching, Go's filter
 * expressions with quote escaping, and when ControlLeave is raised.
 */
using System.Collections;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Obtaza.MxRules.Win.Controls.Tests
{
	public class MxrFindToolbarTests
	{
		private static ToolStripItem Item(MxrFindToolbar toolbar, string name)
		{
			// This assumes the ToolStrip is Controls[0]; a name that is not found yields null.
			return ((ToolStrip)toolbar.Controls[0]).Items[name];
		}

		private static DataTable Entity(string name, params string[] captionsAndTags)
		{
			DataTable dt = new DataTable(name);
			dt.Columns.Add("Caption");
			dt.Columns.Add("Tag");
			// Arguments alternate caption and tag, so ("Name","CustName","City","CustCity") gives
			// two rows; an odd count throws at i + 1.
			for (int i = 0; i < captionsAndTags.Length; i += 2)
				dt.Rows.Add(captionsAndTags[i], captionsAndTags[i + 1]);
			return dt;
		}

		private static MxrFindToolbar TwoEntityToolbar()
		{
			MxrFindToolbar toolbar = new MxrFindToolbar();
			toolbar.FindEntities = new ArrayList {
				Entity("Customers", "Name", "CustName", "City", "CustCity"),
				Entity("Orders", "Number", "OrderNo") };
			return toolbar;
		}

		[Fact]
		public void ResultCountShowsAndClears()
		{
			using (MxrFindToolbar toolbar = new MxrFindToolbar())
			{
				ToolStripItem label = Item(toolbar, "lblResultCount");
				Assert.NotNull(Item(toolbar, "btnGo").Image);
				Assert.Equal(120, Item(toolbar, "txtValue").Width);

				toolbar.SetResultCount(3);
				Assert.Equal("3 matching results", label.Text);
				Assert.True(label.Available);

				// Zero gets its own wording rather than "0 matching results".
				toolbar.SetResultCount(0);
				Assert.Equal("no matching results", label.Text);

				toolbar.ClearResultCount();
				Assert.Equal("", label.Text);
				Assert.False(label.Available);
			}
		}

		[Fact]
		public void FindEntitiesFillPickersAndOneEntityHidesEntityPicker()
		{
			using (MxrFindToolbar toolbar = TwoEntityToolbar())
			{
				ToolStripComboBox cboEntity = (ToolStripComboBox)Item(toolbar, "cboEntity");
				ToolStripComboBox cboField = (ToolStripComboBox)Item(toolbar, "cboField");
				Assert.Equal(new object[] { "Customers", "Orders" }, cboEntity.Items.Cast<object>());
				Assert.Equal(0, toolbar.CurrentFindEntityIndex);
				Assert.Equal(new object[] { "Name", "City" }, cboField.Items.Cast<object>());
				Assert.Equal(0, cboField.SelectedIndex);
				Assert.True(cboEntity.Available);
				Assert.True(Item(toolbar, "lblWhere").Available);

				// A one-entity list refills the fields and hides both the entity picker and
				// lblWhere.
				toolbar.FindEntities = new ArrayList { Entity("Products", "Code", "ProdCode") };
				Assert.Equal(new object[] { "Code" }, cboField.Items.Cast<object>());
				Assert.False(cboEntity.Available);
				Assert.False(Item(toolbar, "lblWhere").Available);
			}
		}

		[Fact]
		public void ChangingEntityClearsValueRefillsFieldsAndRaisesFindEntityChange()
		{
			using (MxrFindToolbar toolbar = TwoEntityToolbar())
			{
				int changes = 0;
				toolbar.FindEntityChange += delegate { changes++; };
				// Text is set directly so the test can show that switching entity empties it.
				Item(toolbar, "txtValue").Text = "Smith";

				toolbar.CurrentFindEntityIndex = 1;

				Assert.Equal("", toolbar.GetCurrentValue());
				Assert.Equal(new object[] { "Number" }, ((ToolStripComboBox)Item(toolbar, "cboField")).Items.Cast<object>());
				Assert.Equal("OrderNo", toolbar.GetCurrentFieldTag());
				Assert.Equal(1, changes);
			}
		}

		[Fact]
		public void GoFromButtonEnterAndClickGoCarriesTheFilter()
		{
			using (MxrFindToolbar toolbar = TwoEntityToolbar())
			{
				MxrFindToolbar.MxrToolbarEventArgs args = null;
				toolbar.Go += delegate(object sender, MxrFindToolbar.MxrToolbarEventArgs e) { args = e; };
				ToolStripComboBox cboField = (ToolStripComboBox)Item(toolbar, "cboField");
				ToolStripTextBox txtValue = (ToolStripTextBox)Item(toolbar, "txtValue");

				// Index 1 of Customers is City, whose tag is CustCity.
				cboField.SelectedIndex = 1;
				txtValue.Text = "O'Fallon";
				((ToolStripButton)Item(toolbar, "btnGo")).PerformClick();
				Assert.Equal("CustCity", args.FilterField);
				Assert.Equal("O'Fallon", args.FilterValue);
				// The quote in O'Fallon is doubled, as DataColumn expression string literals
				// require.
				Assert.Equal("CustCity = 'O''Fallon'", args.FilterExpression);
				Assert.Equal("CustCity <> 'O''Fallon'", args.NotFilterExpression);
				DataTable data = new DataTable();
				data.Columns.Add("CustCity");
				data.Rows.Add("O'Fallon");
				data.Rows.Add("Paris");
				data.Rows.Add("Rome");
				// The filter matches only the O'Fallon row, and its negation matches Paris and
				// Rome.
				Assert.Single(new DataView(data, args.FilterExpression, null, DataViewRowState.CurrentRows));
				Assert.Equal(2, new DataView(data, args.NotFilterExpression, null, DataViewRowState.CurrentRows).Count);

				args = null;
				txtValue.Text = "Ann";
				// OnKeyPress is protected, so reflection calls it on the inner TextBox to simulate
				// pressing Enter.
				typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(txtValue.TextBox, new object[] { new KeyPressEventArgs('\r') });
				Assert.Equal("CustCity = 'Ann'", args.FilterExpression);

				args = null;
				// With no field selected, ClickGo falls back to the first field's tag, and the
				// value is still "Ann".
				cboField.SelectedIndex = -1;
				toolbar.ClickGo();
				Assert.Equal("CustName", args.FilterField);
				Assert.Equal("CustName <> 'Ann'", args.NotFilterExpression);
			}
		}

		[Fact]
		public void ControlLeaveIsRaisedOnceOnLeavingAndNotOnEntering()
		{
			using (Form form = new Form())
			{
				TextBox other = new TextBox();
				// The toolbar belongs to form.Controls, so disposing the form disposes it as well.
				MxrFindToolbar toolbar = TwoEntityToolbar();
				toolbar.Dock = DockStyle.Top;
				form.Controls.Add(other);
				form.Controls.Add(toolbar);
				int leaves = 0;
				bool forward = false;
				toolbar.ControlLeave += delegate(object sender, MxrUserControl.MxrControlLeaveEventArgs e) { leaves++; forward = e.Forward; };
				// Showing the form creates the window handles that Focus needs, and DoEvents lets
				// the focus messages be processed.
				form.Show();
				other.Focus();
				Application.DoEvents();

				toolbar.Focus();
				Application.DoEvents();
				Assert.True(toolbar.ContainsFocus);
				// Moving focus into the toolbar must not count as a leave.
				Assert.Equal(0, leaves);

				other.Focus();
				Application.DoEvents();
				Assert.Equal(1, leaves);
				Assert.True(forward);
			}
		}
	}
}
