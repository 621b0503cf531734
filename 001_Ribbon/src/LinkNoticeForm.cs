/// <summary>
/// Shows a document's text; its links open their targets.
/// </summary>
internal sealed class LinkNoticeForm : System.Windows.Forms.Form {
    private System.Windows.Forms.LinkLabel linkLabel;

    internal LinkNoticeForm() {
        this.linkLabel = new System.Windows.Forms.LinkLabel();
        this.linkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.linkLabel.Padding = new System.Windows.Forms.Padding(10);
        this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
        this.ClientSize = new System.Drawing.Size(462, 240);
        this.Controls.Add(this.linkLabel);
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
    }

    internal System.Windows.Forms.LinkLabel GetSelectedLink() {
        return this.linkLabel;
    }

    private void OnLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
        System.Diagnostics.Process.Start((string)e.Link.LinkData);
    }
}
