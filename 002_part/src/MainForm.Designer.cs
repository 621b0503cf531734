using System.Drawing;
using System.Windows.Forms;

internal sealed partial class MainForm
{
	/// <summary>
	/// PageList holds the tasks to choose from; the button accepts the chosen one.
	/// </summary>
	private void InitializeComponent()
	{
		this.PageList = new ListBox();
		this.button = new Button();
		this.SuspendLayout();
		this.PageList.Location = new Point(12, 12);
		this.PageList.Size = new Size(260, 82);
		this.PageList.DoubleClick += (sender, e) => this.button.PerformClick();
		this.button.DialogResult = DialogResult.OK;
		this.button.Location = new Point(197, 100);
		this.button.Size = new Size(75, 23);
		this.button.Text = "OK";
		this.AcceptButton = this.button;
		this.ClientSize = new Size(284, 135);
		this.Controls.Add(this.PageList);
		this.Controls.Add(this.button);
		this.FormBorderStyle = FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.StartPosition = FormStartPosition.CenterParent;
		this.Text = AppSettings.GetWindowTitle();
		this.ResumeLayout(false);
	}
}
