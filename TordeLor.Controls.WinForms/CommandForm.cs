/*
 * Shows a command string read-only, with buttons to copy it, export it and open help. The
 * constructor fills the text box, keeps the optional code in the text box's Tag and turns each
 * optional file into a link whose Text is the file name and whose Tag is the content. Clicking a
 * link opens a nested form showing that content. Export writes every linked file, plus a .cmd file
 * named after the code, into a chosen folder. The help button stays hidden until SetHelp stores
 * the ids that btnHelp_Click later reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TordeLor.Common;
using Talveza.Resources;

namespace TordeLor.Controls.WinForms {
  public class CommandForm: Form {
    /// <summary>
    /// Set only by SetHelp and read only by btnHelp_Click; until SetHelp runs, the help button is
    /// hidden.
    /// </summary>
    string helpId;
    string videoId;
    bool addin;

    /// <summary>
    /// Pass code to name the exported .cmd file; files maps a file name to its content, and a null
    /// or empty map leaves export hidden.
    /// </summary>
    public CommandForm(string command, string code = null, Dictionary<string, string> files = null) {
      InitializeComponent();
      this.btnCopy.Image      = Images.ImageCopy16.GetDpiImage();
      this.btnExport.Image    = Images.ImageSave16.GetDpiImage();
      this.btnHelp.Image      = Images.ImageHelp16.GetDpiImage();
      this.txtText.Text       = command;
      this.txtText.Tag        = code;

      if (files != null && files.Count > 0) {
        foreach (KeyValuePair<string, string> pair in files) {
          var lnk = new LinkLabel {
            Text                = pair.Key,
            Tag                 = pair.Value,
            Margin              = new Padding(0, 3, 3, 3),
            AutoSize            = true,
          };
          lnk.LinkClicked      += lnk_LinkClicked;
          pnlFiles.Controls.Add(lnk);
        }
        // Export only becomes available when there is at least one file link for btnExport_Click
        // to write.
        this.btnExport.Visible    =
        this.pnlFiles.Visible     = true;
      }
    }
    /// <summary>
    /// Drops a menu at the parent's bottom-left corner; this is static so callers without a form
    /// instance can reuse it.
    /// </summary>
    static public void ShowHelpMenu(Control parent, string helpId, string videoId, bool addin = false) {
      var mnu                     = new ContextMenuStrip();
      mnu.Items.AddRange(new ToolStripMenuItem[] {
                                  new ToolStripMenuItem(Strings.MenuHelpDevelopment, Images.ImageHelp16.GetDpiImage()),
                                  new ToolStripMenuItem(Strings.MenuHelpVideo, Images.ImageVideo16.GetDpiImage()) });
      mnu.ItemClicked            += delegate(object sender, ToolStripItemClickedEventArgs e) {
                                    // Items are matched by their display text, so both entries
                                    // must keep distinct strings.
                                    if (e.ClickedItem.Text == Strings.MenuHelpDevelopment)
                                      Utilities.ShowHelp(helpId, addin);
                                    else if (e.ClickedItem.Text == Strings.MenuHelpVideo)
                                      Utilities.ShowVideo(videoId, addin);
      };
      mnu.Show(parent, new System.Drawing.Point(0, parent.Height));
    }
    public void SetHelp(string helpId, string videoId, bool addin) {
      this.helpId                 = helpId;
      this.videoId                = videoId;
      this.addin                  = addin;
      this.btnHelp.Visible        = true;
    }
    /// <summary>
    /// The nested form gets only the file content as its command, with no code or files, so it
    /// never offers export; using disposes it once the modal dialog closes.
    /// </summary>
    void lnk_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      var ctrl                    = (Control) sender;
      using (var dialog           = new CommandForm((string) ctrl.Tag) { Font = this.Font, Text = ctrl.Text })
        dialog.ShowDialog(this);
    }
    void btnCopy_Click(object sender, EventArgs e) {
      try {
        // A selection made only of whitespace counts as no selection, so the whole text is copied.
        string text               = this.txtText.SelectedText;
        if (string.IsNullOrWhiteSpace(text))
          text                    = this.txtText.Text;
        // The true argument keeps the text on the clipboard after the application exits; if the
        // clipboard is busy, the call retries up to 10 times, 100 ms apart.
        Clipboard.SetDataObject(new DataObject(DataFormats.UnicodeText, text), true, 10, 100);
      }
      catch (Exception ex) {
        MessageBox.Show(ex.Message, Globals.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    void btnExport_Click(object sender, EventArgs e) {
      // Cancelling the folder dialog writes nothing.
      if (this.fbdExport.ShowDialog(this) != DialogResult.OK)
        return;
      try {
        // Each link writes its Tag under its Text in the chosen folder; existing files with the
        // same name are overwritten.
        foreach (Control control in this.pnlFiles.Controls)
          File.WriteAllText(this.fbdExport.SelectedPath + Path.DirectorySeparatorChar + control.Text, (string) control.Tag);
        // generate main file
        var name                  = this.txtText.Tag + ".cmd";
        // The .cmd content is the quoted product folder, a separator and then the command text.
        File.WriteAllText(this.fbdExport.SelectedPath + Path.DirectorySeparatorChar + name,
                                  "\"" + Globals.ProductFolder + "\"" + Path.DirectorySeparatorChar + this.txtText.Text);
        MessageBox.Show(Strings.CommandFormScriptWritten, name, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch (Exception ex) {
        // Any write failure stops the remaining writes and is reported with the exception type as
        // the caption.
        MessageBox.Show(ex.Message, ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
    void btnHelp_Click(object sender, EventArgs e) {
      // Without a video id, help opens directly; with one, a menu offers both help and the video.
      if (string.IsNullOrEmpty(this.videoId))
        Utilities.ShowHelp(this.helpId, this.addin);
      else
        ShowHelpMenu(this.btnHelp, this.helpId, this.videoId, this.addin);
    }
    protected override void Dispose(bool disposing) {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
    void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandForm));
      this.btnCopy = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.tlpRoot = new System.Windows.Forms.Panel();
      this.txtText = new System.Windows.Forms.TextBox();
      this.pnlFiles = new System.Windows.Forms.FlowLayoutPanel();
      this.btnExport = new System.Windows.Forms.Button();
      this.fbdExport = new System.Windows.Forms.FolderBrowserDialog();
      this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
      this.btnHelp = new System.Windows.Forms.Button();
      this.tlpRoot.SuspendLayout();
      this.flpButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnCopy
      // 
      resources.ApplyResources(this.btnCopy, "btnCopy");
      this.btnCopy.Name = "btnCopy";
      this.btnCopy.UseVisualStyleBackColor = true;
      this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
      // 
      // btnOK
      // 
      resources.ApplyResources(this.btnOK, "btnOK");
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Name = "btnOK";
      this.btnOK.UseVisualStyleBackColor = true;
      // 
      // tlpRoot
      // 
      resources.ApplyResources(this.tlpRoot, "tlpRoot");
      this.tlpRoot.Controls.Add(this.txtText);
      this.tlpRoot.Controls.Add(this.pnlFiles);
      this.tlpRoot.Name = "tlpRoot";
      // 
      // txtText
      // 
      resources.ApplyResources(this.txtText, "txtText");
      this.txtText.BackColor = System.Drawing.SystemColors.Window;
      this.txtText.HideSelection = false;
      this.txtText.Name = "txtText";
      this.txtText.ReadOnly = true;
      // 
      // pnlFiles
      // 
      resources.ApplyResources(this.pnlFiles, "pnlFiles");
      this.pnlFiles.Name = "pnlFiles";
      // 
      // btnExport
      // 
      resources.ApplyResources(this.btnExport, "btnExport");
      this.btnExport.Name = "btnExport";
      this.btnExport.UseVisualStyleBackColor = true;
      this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
      // 
      // fbdExport
      // 
      resources.ApplyResources(this.fbdExport, "fbdExport");
      // 
      // flpButtons
      // 
      resources.ApplyResources(this.flpButtons, "flpButtons");
      this.flpButtons.Controls.Add(this.btnHelp);
      this.flpButtons.Controls.Add(this.btnCopy);
      this.flpButtons.Controls.Add(this.btnExport);
      this.flpButtons.Name = "flpButtons";
      // 
      // btnHelp
      // 
      resources.ApplyResources(this.btnHelp, "btnHelp");
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // CommandForm
      // 
      this.AcceptButton = this.btnOK;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnOK;
      this.Controls.Add(this.flpButtons);
      this.Controls.Add(this.tlpRoot);
      this.Controls.Add(this.btnOK);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CommandForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.tlpRoot.ResumeLayout(false);
      this.tlpRoot.PerformLayout();
      this.flpButtons.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button btnCopy;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Panel tlpRoot;
    private System.Windows.Forms.TextBox txtText;
    private System.Windows.Forms.FlowLayoutPanel pnlFiles;
    private System.Windows.Forms.Button btnExport;
    private System.Windows.Forms.FolderBrowserDialog fbdExport;
    private System.Windows.Forms.FlowLayoutPanel flpButtons;
    private System.Windows.Forms.Button btnHelp;
  }
}
