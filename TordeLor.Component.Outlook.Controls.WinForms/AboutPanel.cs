/*
 * Displays a small about panel: a vertical table of labels plus a website link. The constructor
 * first builds the controls from designer resources, then overwrites three of their texts.
 * Clicking the link hands the link's displayed text to the shell to open.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;

using TordeLor.Common;


sealed class AboutPanel : System.Windows.Forms.UserControl
{
	private System.ComponentModel.IContainer components;
    public AboutPanel()
    {
        InitializeComponent();
        // InitializeComponent must run first, because it creates these labels and applies resource
        // text that these assignments then replace.
        companyName.Text = Globals.ProductName;
        string caption = ResourceStrings.GetString(-2085457383);
        productName.Text = caption;
        website.Text = ResourceStrings.GetString(-2085457388);
    }


	/// <summary>
	/// Invoked when the control is loaded.
	/// </summary>
	/// <param name="e">Event arguments.</param>
	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad (e);
		// Builds a bold copy of the current font after the base load has run.
		productName.Font = new Font(productName.Font, FontStyle.Bold);
	}

	/// <summary>
	/// Invoked when the website link is clicked.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">Event arguments.</param>
	void Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		LinkLabel labelClicked = (LinkLabel) sender;
		// The visible link text itself is launched, so the website text must be something the
		// shell can open.
		Process.Start (labelClicked.Text);
	}

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if(disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    #region
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutPanel));
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.companyName = new System.Windows.Forms.Label();
        this.version = new System.Windows.Forms.Label();
        this.website = new System.Windows.Forms.LinkLabel();
        this.productName = new System.Windows.Forms.Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // tableLayoutPanel1
        // 
        resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
        this.tableLayoutPanel1.Controls.Add(this.companyName, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.productName, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.version, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.website, 0, 3);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        // 
        // companyName
        // 
        resources.ApplyResources(this.companyName, "companyName");
        this.companyName.Name = "companyName";
        // 
        // version
        // 
        resources.ApplyResources(this.version, "version");
        this.version.Name = "version";
        // 
        // website
        // 
        resources.ApplyResources(this.website, "website");
        this.website.Name = "website";
        this.website.TabStop = true;
        this.website.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Link_LinkClicked);
        // 
        // productName
        // 
        resources.ApplyResources(this.productName, "productName");
        this.productName.Name = "productName";
        // 
        // AboutPage
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "AboutPage";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

	}
	#endregion

	private TableLayoutPanel tableLayoutPanel1;
	private LinkLabel website;
	private Label version;
	private Label companyName;
	private Label productName;
}
