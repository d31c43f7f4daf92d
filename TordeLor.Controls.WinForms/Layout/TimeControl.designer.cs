namespace TordeLor.Controls.WinForms.Layout
{
	using System.ComponentModel;
	
	
	public partial class TimeControl
	{
		
		private IContainer components;
		
		private System.Windows.Forms.DateTimePicker fromControl;
		
		private System.Windows.Forms.Label label1;
		
		private System.Windows.Forms.Label label2;
		
		private System.Windows.Forms.DateTimePicker toControl;
		
		private System.Windows.Forms.Label label3;
		
		private System.Windows.Forms.CheckBox mondayCheck;
		
		private System.Windows.Forms.CheckBox tuesdayCheck;
		
		private System.Windows.Forms.CheckBox wednesdayCheck;
		
		private System.Windows.Forms.CheckBox thursdayCheck;
		
		private System.Windows.Forms.CheckBox fridayCheck;
		
		private System.Windows.Forms.CheckBox saturdayCheck;
		
		private System.Windows.Forms.CheckBox sundayCheck;
		
		private System.Windows.Forms.TableLayoutPanel mainTable;
		
		private TabbableToolStrip toolStrip;
		
		protected System.Windows.Forms.ToolStripButton buttonClear;
		
		private void InitializeResource()
		{
			System.ComponentModel.ComponentResourceManager resources;
			resources = new System.ComponentModel.ComponentResourceManager(typeof(TimeControl));
			fromControl = new System.Windows.Forms.DateTimePicker();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			toControl = new System.Windows.Forms.DateTimePicker();
			label3 = new System.Windows.Forms.Label();
			mondayCheck = new System.Windows.Forms.CheckBox();
			tuesdayCheck = new System.Windows.Forms.CheckBox();
			wednesdayCheck = new System.Windows.Forms.CheckBox();
			thursdayCheck = new System.Windows.Forms.CheckBox();
			fridayCheck = new System.Windows.Forms.CheckBox();
			saturdayCheck = new System.Windows.Forms.CheckBox();
			sundayCheck = new System.Windows.Forms.CheckBox();
			mainTable = new System.Windows.Forms.TableLayoutPanel();
			toolStrip = new TabbableToolStrip();
			buttonClear = new System.Windows.Forms.ToolStripButton();
			this.mainTable.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// fromControl
			// 
			resources.ApplyResources(this.fromControl, "fromControl");
			this.fromControl.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.fromControl.Name = "fromControl";
			this.fromControl.ShowUpDown = true;
			this.fromControl.Value = new System.DateTime(2001, 1, 1, 0, 0, 0, 0);
			this.fromControl.ValueChanged += new System.EventHandler(OnValueChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// toControl
			// 
			resources.ApplyResources(this.toControl, "toControl");
			this.toControl.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.toControl.Name = "toControl";
			this.toControl.ShowUpDown = true;
			this.toControl.Value = new System.DateTime(2001, 1, 1, 0, 0, 0, 0);
			this.toControl.ValueChanged += new System.EventHandler(OnValueChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// mondayCheck
			// 
			resources.ApplyResources(this.mondayCheck, "mondayCheck");
			this.mondayCheck.Checked = true;
			this.mondayCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.mondayCheck.Name = "mondayCheck";
			this.mondayCheck.UseVisualStyleBackColor = true;
			this.mondayCheck.CheckedChanged += new System.EventHandler(OnValueChanged);
			// 
			// tuesdayCheck
			// 
			resources.ApplyResources(this.tuesdayCheck, "tuesdayCheck");
			this.tuesdayCheck.Checked = true;
			this.tuesdayCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tuesdayCheck.Name = "tuesdayCheck";
			this.tuesdayCheck.UseVisualStyleBackColor = true;
			this.tuesdayCheck.CheckedChanged += new System.EventHandler(OnValueChanged);
			// 
			// wednesdayCheck
			// 
			resources.ApplyResources(this.wednesdayCheck, "wednesdayCheck");
			this.wednesdayCheck.Checked = true;
			this.wednesdayCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.wednesdayCheck.Name = "wednesdayCheck";
			this.wednesdayCheck.UseVisualStyleBackColor = true;
			this.wednesdayCheck.CheckedChanged += new System.EventHandler(OnValueChanged);
			// 
			// thursdayCheck
			// 
			resources.ApplyResources(this.thursdayCheck, "thursdayCheck");
			this.thursdayCheck.Checked = true;
			this.thursdayCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.thursdayCheck.Name = "thursdayCheck";
			this.thursdayCheck.UseVisualStyleBackColor = true;
			this.thursdayCheck.CheckedChanged += new System.EventHandler(OnValueChanged);
			// 
			// fridayCheck
			// 
			resources.ApplyResources(this.fridayCheck, "fridayCheck");
			this.fridayCheck.Checked = true;
			this.fridayCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.fridayCheck.Name = "fridayCheck";
			this.fridayCheck.UseVisualStyleBackColor = true;
			this.fridayCheck.CheckedChanged += new System.EventHandler(OnValueChanged);
			// 
			// saturdayCheck
			// 
			resources.ApplyResources(this.saturdayCheck, "saturdayCheck");
			this.saturdayCheck.Checked = true;
			this.saturdayCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.saturdayCheck.Name = "saturdayCheck";
			this.saturdayCheck.UseVisualStyleBackColor = true;
			this.saturdayCheck.CheckedChanged += new System.EventHandler(OnValueChanged);
			// 
			// sundayCheck
			// 
			resources.ApplyResources(this.sundayCheck, "sundayCheck");
			this.sundayCheck.Checked = true;
			this.sundayCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.sundayCheck.Name = "sundayCheck";
			this.sundayCheck.UseVisualStyleBackColor = true;
			this.sundayCheck.CheckedChanged += new System.EventHandler(OnValueChanged);
			// 
			// mainTable
			// 
			resources.ApplyResources(this.mainTable, "mainTable");
			this.mainTable.Controls.Add(this.toolStrip, 13, 0);
			this.mainTable.Controls.Add(this.sundayCheck, 11, 0);
			this.mainTable.Controls.Add(this.saturdayCheck, 10, 0);
			this.mainTable.Controls.Add(this.fridayCheck, 9, 0);
			this.mainTable.Controls.Add(this.thursdayCheck, 8, 0);
			this.mainTable.Controls.Add(this.wednesdayCheck, 7, 0);
			this.mainTable.Controls.Add(this.tuesdayCheck, 6, 0);
			this.mainTable.Controls.Add(this.mondayCheck, 5, 0);
			this.mainTable.Controls.Add(this.label1, 0, 0);
			this.mainTable.Controls.Add(this.fromControl, 1, 0);
			this.mainTable.Controls.Add(this.label3, 4, 0);
			this.mainTable.Controls.Add(this.label2, 2, 0);
			this.mainTable.Controls.Add(this.toControl, 3, 0);
			this.mainTable.Name = "mainTable";
			// 
			// toolStrip
			// 
			this.toolStrip.CanOverflow = false;
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.buttonClear});
			this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.toolStrip.Name = "toolStrip";
			// 
			// buttonClear
			// 
			this.buttonClear.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.buttonClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.buttonClear, "buttonClear");
			this.buttonClear.Margin = new System.Windows.Forms.Padding(0);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.buttonClear.Click += new System.EventHandler(OnClearClick);
			// 
			// TimeControl
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.mainTable);
			this.Name = "TimeControl";
			this.mainTable.ResumeLayout(false);
			this.mainTable.PerformLayout();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
