using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using TordeLor.Common;
using TordeLor.Controls.WinForms.Layout;
using Xunit;

namespace TordeLor.Tests.Controls
{
	public class LayoutFormTests
	{
		const string Xml = @"<Layout>
  <Text>[[intro]]</Text>
  <Control Type='BooleanControl' FieldName='Flag' Label='[[flag]]' AllowEmpty='true' />
  <Control Type='ThreeStateControl' FieldName='Unread' Label='Unread' AllowEmpty='true' />
  <Group Label='When'>
    <Column PercentWidth='100'>
      <Control Type='DateControl' FieldName='Day' Label='Day' Mode='Date' AllowEmpty='true' />
      <Control Type='TimeControl' FieldName='Hours' Label='Hours' AllowEmpty='true' />
      <Control Type='RelativeDateControl' FieldName='Due' Label='Due' AllowEmpty='true' />
      <Control Type='DateRangeControl' FieldName='Range' Label='Range' AllowEmpty='true' />
    </Column>
  </Group>
  <Control Type='FileControl' FieldName='Report' Label='Report' mode='Save'>Where the report goes</Control>
  <Control Type='FilesControl' FieldName='Attachments' Label='Attachments' AllowEmpty='true' />
  <Control Type='InformationControl' FieldName='Note' Label='Runs on the selected folders' style='Information' AllowEmpty='true' />
</Layout>";

		static T Field<T>(LayoutForm form) where T : Control
		{
			return Forms.All(form).OfType<T>().Single();
		}

		[Fact]
		public void BuildsTheFieldsShowsAndReturnsTheirValuesAndFlagsAnEmptyRequiredOne()
		{
			var layout = TordeLor.Common.UI.Layout.ReadXml(new MemoryStream(Encoding.UTF8.GetBytes(Xml)));
			var strings = new LocalizedStrings();
			strings.Add("intro", "Pick the mail to move");
			strings.Add("flag", "Flagged only");
			var externals = new SchemaExternals();
			foreach (var pair in new[] { "Flag=True", "Unread=", "Day=2024-03-15 00:00:00.000", "Hours=08:00:00-17:00:00 Monday, Friday",
				"Due=240315 09:30 -2W", "Range=;-5 day(s)", "Report=", "Attachments=a.txt\r\nb.txt" })
				externals.Add(new SchemaExternals.External { Name = pair.Split('=')[0], Value = pair.Substring(pair.IndexOf('=') + 1) });

			Ui.Run(host =>
			{
				LayoutForm form = LayoutForm.Create(layout, strings);
				form.Externals = externals;
				form.Dock = DockStyle.Top;
				host.Controls.Add(form);
				form.UpdateControls();

				// Built and shown from the externals
				Assert.Equal("Pick the mail to move", form.Controls.OfType<Label>().First().Text);
				Assert.Equal("Flagged only", Forms.Field<CheckBox>(Field<BooleanControl>(form), "checkBox").Text);
				Assert.True(Forms.Field<CheckBox>(Field<BooleanControl>(form), "checkBox").Checked);
				Assert.Equal(CheckState.Indeterminate, Forms.Field<CheckBox>(Field<ThreeStateControl>(form), "chkValue").CheckState);
				Assert.Equal(new DateTime(2024, 3, 15), Forms.Field<DateTimePicker>(Field<DateControl>(form), "dateTimePicker").Value.Date);
				TimeControl time = Field<TimeControl>(form);
				Assert.True(Forms.Field<CheckBox>(time, "fridayCheck").Checked && !Forms.Field<CheckBox>(time, "tuesdayCheck").Checked);
				RelativeDateControl due = Field<RelativeDateControl>(form);
				Assert.Equal(-2, Forms.Field<NumericUpDown>(due, "txtOffset").Value);
				Assert.Equal(new DateTime(2024, 3, 15), Forms.Field<DateTimePicker>(due, "txtDate").Value.Date);
				DateRangeControl range = Field<DateRangeControl>(form);
				Assert.Equal(5, Forms.Field<NumericUpDown>(range, "nudBefore").Value);
				Assert.Equal("2 files", Forms.Field<TextBox>(Field<FilesControl>(form), "textBox").Text);

				// The required file is empty
				FileControl report = Field<FileControl>(form);
				Assert.True(form.HasErrors);
				Assert.Equal(Color.Red, report.BorderColor);

				// Input goes back to the externals
				Forms.Field<TextBox>(report, "textBox").Text = "/tmp/report.txt";
				Forms.Field<CheckBox>(Field<BooleanControl>(form), "checkBox").Checked = false;
				Forms.Field<CheckBox>(Field<ThreeStateControl>(form), "chkValue").CheckState = CheckState.Checked;
				Forms.Field<CheckBox>(time, "tuesdayCheck").Checked = true;
				Forms.Field<ComboBox>(due, "cbUnit").SelectedIndex = 2;
				Forms.Field<NumericUpDown>(range, "nudBefore").Value = 7;
				Assert.False(form.HasErrors);
				Assert.Equal(Color.Transparent, report.BorderColor);
			});

			Assert.Equal("/tmp/report.txt", externals["Report"].Value);
			Assert.Equal("False", externals["Flag"].Value);
			Assert.Equal("True", externals["Unread"].Value);
			Assert.Equal("08:00:00-17:00:00 Monday, Tuesday, Friday", externals["Hours"].Value);
			Assert.Equal("240315 09:30 -2M", externals["Due"].Value);
			Assert.Equal(";-7 day(s)", externals["Range"].Value);
		}
	}
}
