/*
 * Implements a single-row search toolbar: the user picks an entity, one of its fields, and a
 * value, and the control raises Go with ready-made filter expressions. Each entity is a DataTable
 * whose name fills the entity combo and whose default-view rows, read through their "Caption" and
 * "Tag" columns, describe the searchable fields. Assigning FindEntities fills the entity combo and
 * selects the first entry, which fires SelectedIndexChanged to refill the field combo and raise
 * FindEntityChange. The Go button and the Enter key both go through ClickGo. ClickGo maps the
 * selected field back to its Tag by position in the view.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Obtaza.MxRules.Win.Controls
{
	[DefaultEvent("Go")]
	public class MxrFindToolbar : MxrUserControl
	{
		/// <summary>
		/// Index selected each time a new entity list is assigned.
		/// </summary>
		private static readonly int FirstEntry = 0;

		/// <summary>
		/// The parameterless constructor leaves all four parts empty; FindEntityChange is raised
		/// with that form.
		/// </summary>
		public class MxrToolbarEventArgs : System.EventArgs
		{
			private string m_sFilterField = "";
			private string m_sFilterValue = "";
			private string m_sFilterExpression = "";
			private string m_sNotFilterExpression = "";
			public MxrToolbarEventArgs() {}

			public MxrToolbarEventArgs(string filterField, string filterValue, string filterExpression, string notFilterExpression)
			{
				m_sFilterField = filterField;
				m_sFilterValue = filterValue;
				m_sFilterExpression = filterExpression;
				m_sNotFilterExpression = notFilterExpression;
			}

			public string FilterField
			{
				get { return m_sFilterField; }
			}

			public string FilterValue
			{
				get { return m_sFilterValue; }
			}

			public string FilterExpression
			{
				get { return m_sFilterExpression; }
			}

			public string NotFilterExpression
			{
				get { return m_sNotFilterExpression; }
			}
		}
	
		public delegate void MxrToolbarEventHandler(object sender, MxrToolbarEventArgs e);

		public event MxrToolbarEventHandler FindEntityChange = null;
		public event MxrToolbarEventHandler Go = null;

		private ToolStrip toolstripMain;
		private System.ComponentModel.IContainer components = null;
		private ToolStripLabel lblFind;
		private ToolStripComboBox cboEntity;
		private ToolStripLabel lblWhere;
		private ToolStripComboBox cboField;
		private ToolStripLabel lblEquals;
		private ToolStripTextBox txtValue;
		private ToolStripButton btnGo;
		private ToolStripLabel lblResultCount;

		private bool m_bShowFindCaption = true;
		/// <summary>
		/// Each element is cast to DataTable; each of its rows is one searchable field.
		/// </summary>
		private ArrayList m_alRowDefs = null;

		public MxrFindToolbar()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);

			// Mono sizes a hosted text box by its text, which leaves an empty value box no width.
			txtValue.TextBox.MinimumSize = new System.Drawing.Size(120, 0);

			// Focus leaving the toolbar is reported to listeners as ControlLeave with Forward set
			// to true.
			Leave += new EventHandler(MxrFindToolbar_Leave);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MxrFindToolbar));
			this.toolstripMain = new System.Windows.Forms.ToolStrip();
			this.lblFind = new System.Windows.Forms.ToolStripLabel();
			this.cboEntity = new System.Windows.Forms.ToolStripComboBox();
			this.lblWhere = new System.Windows.Forms.ToolStripLabel();
			this.cboField = new System.Windows.Forms.ToolStripComboBox();
			this.lblEquals = new System.Windows.Forms.ToolStripLabel();
			this.txtValue = new System.Windows.Forms.ToolStripTextBox();
			this.btnGo = new System.Windows.Forms.ToolStripButton();
			this.lblResultCount = new System.Windows.Forms.ToolStripLabel();
			this.toolstripMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolstripMain
			// 
			this.toolstripMain.AllowMerge = false;
			this.toolstripMain.BackColor = System.Drawing.Color.AliceBlue;
			this.toolstripMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolstripMain.Font = new System.Drawing.Font("Arial", 8F);
			this.toolstripMain.GripMargin = new System.Windows.Forms.Padding(0);
			this.toolstripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolstripMain.ImageScalingSize = new System.Drawing.Size(15, 15);
			this.toolstripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.lblFind,
				this.cboEntity,
				this.lblWhere,
				this.cboField,
				this.lblEquals,
				this.txtValue,
				this.btnGo,
				this.lblResultCount});
			this.toolstripMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolstripMain.Location = new System.Drawing.Point(0, 0);
			this.toolstripMain.Name = "toolstripMain";
			this.toolstripMain.Padding = new System.Windows.Forms.Padding(0);
			this.toolstripMain.Size = new System.Drawing.Size(493, 25);
			this.toolstripMain.TabIndex = 0;
			this.toolstripMain.TabStop = true;
			// 
			// lblFind
			// 
			this.lblFind.AutoSize = false;
			this.lblFind.BackColor = System.Drawing.Color.FromArgb(225, 229, 231);
			this.lblFind.ForeColor = System.Drawing.Color.Black;
			this.lblFind.Margin = new System.Windows.Forms.Padding(0);
			this.lblFind.Name = "lblFind";
			this.lblFind.Size = new System.Drawing.Size(27, 20);
			this.lblFind.Text = "Find";
			// 
			// cboEntity
			// 
			this.cboEntity.BackColor = System.Drawing.Color.White;
			this.cboEntity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboEntity.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cboEntity.Font = new System.Drawing.Font("Arial", 8F);
			this.cboEntity.ForeColor = System.Drawing.Color.Black;
			this.cboEntity.Margin = new System.Windows.Forms.Padding(0);
			this.cboEntity.Name = "cboEntity";
			this.cboEntity.Size = new System.Drawing.Size(80, 25);
			this.cboEntity.SelectedIndexChanged += new System.EventHandler(this.cboEntity_SelectedIndexChanged);
			// 
			// lblWhere
			// 
			this.lblWhere.AutoSize = false;
			this.lblWhere.BackColor = System.Drawing.Color.FromArgb(225, 229, 231);
			this.lblWhere.ForeColor = System.Drawing.Color.Black;
			this.lblWhere.Margin = new System.Windows.Forms.Padding(0);
			this.lblWhere.Name = "lblWhere";
			this.lblWhere.Size = new System.Drawing.Size(39, 20);
			this.lblWhere.Text = "Where";
			// 
			// cboField
			// 
			this.cboField.BackColor = System.Drawing.Color.White;
			this.cboField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboField.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cboField.Font = new System.Drawing.Font("Arial", 8F);
			this.cboField.ForeColor = System.Drawing.Color.Black;
			this.cboField.Margin = new System.Windows.Forms.Padding(0);
			this.cboField.Name = "cboField";
			this.cboField.Size = new System.Drawing.Size(90, 25);
			// 
			// lblEquals
			// 
			this.lblEquals.AutoSize = false;
			this.lblEquals.BackColor = System.Drawing.Color.FromArgb(225, 229, 231);
			this.lblEquals.ForeColor = System.Drawing.Color.Black;
			this.lblEquals.Margin = new System.Windows.Forms.Padding(0);
			this.lblEquals.Name = "lblEquals";
			this.lblEquals.Size = new System.Drawing.Size(13, 25);
			this.lblEquals.Text = "=";
			// 
			// txtValue
			// 
			this.txtValue.BackColor = System.Drawing.Color.White;
			this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtValue.ForeColor = System.Drawing.SystemColors.WindowText;
			this.txtValue.Margin = new System.Windows.Forms.Padding(0);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(120, 25);
			this.txtValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValue_KeyPress);
			// 
			// btnGo
			// 
			this.btnGo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnGo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnGo.Font = new System.Drawing.Font("Arial", 8F);
			this.btnGo.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
			this.btnGo.Image = ((System.Drawing.Image)(resources.GetObject("btnGo.Image")));
			this.btnGo.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnGo.Margin = new System.Windows.Forms.Padding(3, 2, 0, 2);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(23, 21);
			this.btnGo.Text = "Go";
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// lblResultCount
			// 
			this.lblResultCount.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
			this.lblResultCount.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.lblResultCount.Name = "lblResultCount";
			this.lblResultCount.Size = new System.Drawing.Size(0, 22);
			this.lblResultCount.Visible = false;
			// 
			// MxrFindToolbar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.Color.FromArgb(225, 229, 231);
			this.Controls.Add(this.toolstripMain);
			this.Font = new System.Drawing.Font("Arial", 8F);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "MxrFindToolbar";
			this.Size = new System.Drawing.Size(493, 25);
			this.GotFocus += new System.EventHandler(this.MxrFindToolbar_GotFocus);
			this.toolstripMain.ResumeLayout(false);
			this.toolstripMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private void MxrFindToolbar_GotFocus(object sender, EventArgs e)
		{
			// Entering the toolbar puts the caret on the entity chooser first.
			cboEntity.Focus();
		}

		private void MxrFindToolbar_Leave(object sender, EventArgs e)
		{
			OnControlLeave(new MxrControlLeaveEventArgs(true));
		}

		protected virtual void OnFindEntityChange(MxrToolbarEventArgs e)
		{
			if (FindEntityChange != null)
				FindEntityChange(this, e);
		}

		protected virtual void OnGo(MxrToolbarEventArgs e)
		{
			if (Go != null)
				Go(this, e);
		}

		public ArrayList FindEntities
		{
			get { return m_alRowDefs; }
			set
			{
				m_alRowDefs = value;
				cboEntity.Items.Clear();
				// A non-DataTable element throws InvalidCastException here.
				foreach (DataTable dt in m_alRowDefs)
					cboEntity.Items.Add(dt.TableName);
				SetUIForEntityCount();
				// Items.Clear reset the selection to -1, so setting 0 is always a change and fires
				// cboEntity_SelectedIndexChanged. At least one table is needed, or the assignment
				// throws.
				CurrentFindEntityIndex = FirstEntry;
			}
		}

		public bool FieldHasFocus
		{
			get { return (cboField.Focused); }
		}

		public bool EntityHasFocus
		{
			get { return (cboEntity.Focused); }
		}

		public bool ShowFindCaption
		{
			get { return m_bShowFindCaption; }
			set
			{ 
				m_bShowFindCaption = value;
				lblFind.Visible = value;
			}
		}

		public int CurrentFindEntityIndex
		{
			get { return cboEntity.SelectedIndex; }
			set { cboEntity.SelectedIndex = value; }
		}

		public void SetCriteriaFocus()
		{
			txtValue.Focus();
			txtValue.Select(0, txtValue.Text.Length);
		}

		public void SetFieldFocus()
		{
			cboField.Focus();
		}

		public void SetResultCount(int numberOfRows)
		{
			// For example, 5 gives "5 matching results", while 0 or a negative count gives "no
			// matching results".
			string returnVal = "{0} matching results";

			if (numberOfRows > 0)
			{
				returnVal = string.Format(returnVal, numberOfRows);
			}
			else
			{
				returnVal = string.Format(returnVal, "no");
			}

			lblResultCount.Visible = true;
			lblResultCount.Text = returnVal;
		}

		public void ClearResultCount()
		{
			lblResultCount.Text = "";
			lblResultCount.Visible = false;
		}

		public void ClickGo()
		{
			string sTag = GetFieldTagForSelectedField();
			// Single quotes are doubled inside a quoted literal: O'Neil becomes 'O''Neil', giving
			// "Tag = 'O''Neil'" and "Tag <> 'O''Neil'". FilterValue keeps the raw text.
			string sValue = "'" + txtValue.Text.Replace("'", "''") + "'";
			OnGo(new MxrToolbarEventArgs(sTag, txtValue.Text, sTag + " = " + sValue, sTag + " <> " + sValue));
		}

		public string GetCurrentFieldTag()
		{
			return GetFieldTagForSelectedField();
		}

		public string GetCurrentValue()
		{
			return txtValue.Text;
		}

		string GetFieldTagForSelectedField()
		{
			int idx = cboField.SelectedIndex;

			// With no field selected, the first field of the entity is used.
			if (idx == -1)
				idx = 0;

			// The combo index equals the row index in the default view, because cboField is filled
			// in view order.
			return GetFieldsForSelectedEntity()[idx]["Tag"].ToString();
		}

		/// <summary>
		/// Each row of the selected entity's table is one searchable field.
		/// </summary>
		private DataView GetFieldsForSelectedEntity()
		{
			return ((DataTable)FindEntities[CurrentFindEntityIndex]).DefaultView;
		}

		private void SetUIForEntityCount()
		{
			// With a single entity, the chooser and its "Where" label are hidden, leaving only
			// field and value.
			if (FindEntities.Count > 1)
			{
				cboEntity.Visible = true;
				lblWhere.Visible = true;
			}
			else
			{
				cboEntity.Visible = false;
				lblWhere.Visible = false;
			}
		}

		private void btnGo_Click(object sender, System.EventArgs e)
		{
			ClickGo();
		}
		
		private void txtValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// If user presses "Enter" key, then we will do the same as hitting
			// the "Go" button.
			if (e.KeyChar == (char)Keys.Enter)
				ClickGo();
		}

		private void cboEntity_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Selecting index 0 afterwards requires the entity's table to have at least one row.
			txtValue.Clear();

			cboField.Items.Clear();
			foreach (DataRowView drv in GetFieldsForSelectedEntity())
				cboField.Items.Add(drv["Caption"]);
			cboField.SelectedIndex = 0;

			OnFindEntityChange(new MxrToolbarEventArgs());
		}
	}
}
