using System.ComponentModel;
using System.Windows.Forms;

internal sealed partial class MainForm : Form
{
	/// <summary>
	/// All controls are created in InitializeComponent, so nothing may touch them before this call.
	/// </summary>
	public MainForm()
	{
		this.InitializeComponent();
	}

	protected override void Dispose(bool disposing)
	{
		// Only the designer container is released here; the base call must still run for both
		// paths.
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	private IContainer components;

	private Button button;

	public ListBox PageList;
}
