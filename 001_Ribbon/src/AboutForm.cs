using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class AboutForm
{
    internal static void ShowAbout()
    {
        using (AboutForm form = new AboutForm())
        {
            form.ShowDialog();
        }
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    // The user's own update check: the checker answers in its own dialogs.
    private void btnUpdate_Click(object sender, EventArgs e)
    {
        UpdateState.ShowUpdatePrompt(UpdateState.GetProductName(), true);
    }

    private void linkLabelDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        NetworkDiagnostics.ShowEnvironmentInfo();
    }

    private void InitializeComponent()
    {
        panel1 = new Panel();
        groupBoxPN = new GroupBox();
        lblVersion = new System.Windows.Forms.Label();
        groupBoxSN = new GroupBox();
        appUploader = new CaretHidingTextBox();
        btnUpdate = new Button();
        btnOpenWeb = new Button();
        linkLabelDetail = new LinkLabel();
        lblResult = new System.Windows.Forms.Label();
        btnClose = new Button();
        SuspendLayout();

        groupBoxPN.Location = new Point(12, 12);
        groupBoxPN.Size = new Size(360, 50);
        groupBoxPN.Controls.Add(lblVersion);
        lblVersion.Location = new Point(10, 20);
        lblVersion.Size = new Size(340, 20);

        groupBoxSN.Location = new Point(12, 70);
        groupBoxSN.Size = new Size(360, 80);
        groupBoxSN.Controls.Add(appUploader);
        appUploader.Location = new Point(10, 20);
        appUploader.Size = new Size(340, 50);

        btnUpdate.Location = new Point(12, 160);
        btnUpdate.Size = new Size(120, 23);
        btnUpdate.Text = "Check for updates";
        btnUpdate.Click += new EventHandler(btnUpdate_Click);

        btnOpenWeb.Location = new Point(140, 160);
        btnOpenWeb.Size = new Size(120, 23);
        btnOpenWeb.Visible = false;

        linkLabelDetail.Location = new Point(12, 195);
        linkLabelDetail.Size = new Size(200, 20);
        linkLabelDetail.Text = "Environment";
        linkLabelDetail.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabelDetail_LinkClicked);

        lblResult.Location = new Point(12, 220);
        lblResult.Size = new Size(360, 20);

        btnClose.Location = new Point(297, 195);
        btnClose.Size = new Size(75, 23);
        btnClose.Text = "Close";
        btnClose.Click += new EventHandler(btnClose_Click);

        panel1.Dock = DockStyle.Fill;
        panel1.Controls.AddRange(new Control[] { groupBoxPN, groupBoxSN, btnUpdate, btnOpenWeb, linkLabelDetail, lblResult, btnClose });
        ClientSize = new Size(384, 250);
        Controls.Add(panel1);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        ResumeLayout(false);
    }
}
