internal sealed class MessageForm2 : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button closeButton;
    private System.Windows.Forms.Panel buttonPanel;
    public System.Windows.Forms.Label MessageLabel;
    private System.Windows.Forms.Panel messagePanel;

    internal MessageForm2() {
        this.InitializeComponent();
        this.Text = UpdateState.GetProductTitle();
    }

    private void OnCloseClick(object sender, System.EventArgs e) {
        this.Close();
    }

    internal void SetMessage(string message) {
        this.MessageLabel.Text = message;
        this.Text = UpdateState.GetProductTitle();
    }

    private void OnFormLoad(object sender, System.EventArgs e) {
        this.Icon = UpdateState.GetIcon();
        this.ShowIcon = this.Icon != null;
        this.TopMost = true;
        this.BringToFront();
        this.Invalidate();
    }

    protected override void Dispose(bool disposing) {
        if (disposing && (this.components != null)) {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        this.closeButton = new System.Windows.Forms.Button();
        this.MessageLabel = new System.Windows.Forms.Label();
        this.buttonPanel = new System.Windows.Forms.Panel();
        this.messagePanel = new System.Windows.Forms.Panel();
        this.buttonPanel.SuspendLayout();
        this.messagePanel.SuspendLayout();
        this.SuspendLayout();

        this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.closeButton.Location = new System.Drawing.Point(194, 6);
        this.closeButton.Name = StringDecoder.DecodeString(-1368687069);
        this.closeButton.Size = new System.Drawing.Size(75, 23);
        this.closeButton.TabIndex = 0;
        this.closeButton.Text = StringDecoder.DecodeString(-1368690023);
        this.closeButton.UseVisualStyleBackColor = true;
        this.closeButton.Click += new System.EventHandler(this.OnCloseClick);

        this.MessageLabel.BackColor = System.Drawing.SystemColors.Control;
        this.MessageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.MessageLabel.Location = new System.Drawing.Point(0, 0);
        this.MessageLabel.Name = StringDecoder.DecodeString(-1368686950);
        this.MessageLabel.Size = new System.Drawing.Size(462, 69);
        this.MessageLabel.TabIndex = 1;
        this.MessageLabel.Text = StringDecoder.DecodeString(-1368689950);
        this.MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

        this.buttonPanel.BackColor = System.Drawing.SystemColors.Control;
        this.buttonPanel.Controls.Add(this.closeButton);
        this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.buttonPanel.Location = new System.Drawing.Point(0, 69);
        this.buttonPanel.Name = StringDecoder.DecodeString(-1368687137);
        this.buttonPanel.Padding = new System.Windows.Forms.Padding(10, 0, 10, 10);
        this.buttonPanel.Size = new System.Drawing.Size(462, 35);
        this.buttonPanel.TabIndex = 2;

        this.messagePanel.Controls.Add(this.MessageLabel);
        this.messagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.messagePanel.Location = new System.Drawing.Point(0, 0);
        this.messagePanel.Name = StringDecoder.DecodeString(-1368689936);
        this.messagePanel.Size = new System.Drawing.Size(462, 69);
        this.messagePanel.TabIndex = 3;

        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.Control;
        this.ClientSize = new System.Drawing.Size(462, 104);
        this.Controls.Add(this.messagePanel);
        this.Controls.Add(this.buttonPanel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringDecoder.DecodeString(-1368689923);
        this.ShowIcon = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringDecoder.DecodeString(-1368689923);
        this.TopMost = true;

        this.Load += new System.EventHandler(this.OnFormLoad);
        this.buttonPanel.ResumeLayout(false);
        this.messagePanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
