/// <summary>
/// Shows the update's text for the product.
/// </summary>
internal sealed class UpdateForm : System.Windows.Forms.Form {
    private System.Windows.Forms.Button closeButton;
    private System.Windows.Forms.Label messageLabel;

    internal UpdateForm(string productName, string message) {
        this.InitializeComponent();
        this.Text = productName;
        this.messageLabel.Text = message;
    }

    private void OnCloseClick(object sender, System.EventArgs e) {
        this.Close();
    }

    private void InitializeComponent() {
        this.messageLabel = new System.Windows.Forms.Label();
        this.closeButton = new System.Windows.Forms.Button();
        this.SuspendLayout();

        this.messageLabel.Location = new System.Drawing.Point(12, 12);
        this.messageLabel.Size = new System.Drawing.Size(438, 80);

        this.closeButton.Location = new System.Drawing.Point(375, 100);
        this.closeButton.Size = new System.Drawing.Size(75, 23);
        this.closeButton.Text = "Close";
        this.closeButton.Click += new System.EventHandler(this.OnCloseClick);

        this.ClientSize = new System.Drawing.Size(462, 135);
        this.Controls.Add(this.messageLabel);
        this.Controls.Add(this.closeButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.ResumeLayout(false);
    }
}
