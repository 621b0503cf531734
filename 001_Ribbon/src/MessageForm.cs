/// <summary>
/// Tells of a newer release: OK goes on to the update, and the option records the release as
/// pending so that later checks stay quiet.
/// </summary>
internal sealed class MessageForm : System.Windows.Forms.Form {
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    private System.Windows.Forms.Label messageLabel;
    public System.Windows.Forms.CheckBox optionCheckBox;

    internal MessageForm(string title) {
        this.InitializeComponent();
        this.Text = title;
    }

    internal void SetMessage(string message) {
        this.messageLabel.Text = message;
    }

    internal void SetShowOption(bool value) {
        this.optionCheckBox.Visible = value;
    }

    private void OnFormLoad(object sender, System.EventArgs e) {
        this.Icon = UpdateState.GetIcon();
        this.ShowIcon = this.Icon != null;
    }

    private void InitializeComponent() {
        this.messageLabel = new System.Windows.Forms.Label();
        this.optionCheckBox = new System.Windows.Forms.CheckBox();
        this.okButton = new System.Windows.Forms.Button();
        this.cancelButton = new System.Windows.Forms.Button();
        this.SuspendLayout();

        this.messageLabel.Location = new System.Drawing.Point(12, 12);
        this.messageLabel.Size = new System.Drawing.Size(438, 80);

        this.optionCheckBox.Location = new System.Drawing.Point(12, 100);
        this.optionCheckBox.Size = new System.Drawing.Size(270, 23);
        this.optionCheckBox.Text = "Skip this version";

        this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.okButton.Location = new System.Drawing.Point(294, 100);
        this.okButton.Size = new System.Drawing.Size(75, 23);
        this.okButton.Text = "OK";

        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.Location = new System.Drawing.Point(375, 100);
        this.cancelButton.Size = new System.Drawing.Size(75, 23);
        this.cancelButton.Text = "Cancel";

        this.AcceptButton = this.okButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(462, 135);
        this.Controls.Add(this.messageLabel);
        this.Controls.Add(this.optionCheckBox);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Load += new System.EventHandler(this.OnFormLoad);
        this.ResumeLayout(false);
    }
}
