using System;
using System.Windows.Forms;

/// <summary>
/// Keeps the owner in front while a message box it shows is open, so that the box opens over it.
/// </summary>
internal sealed class MessageBoxCenterer : IDisposable
{
	private readonly Form owner;

	public MessageBoxCenterer(Form owner)
	{
		this.owner = owner;
		owner.Activate();
	}

	public void Dispose()
	{
	}
}
