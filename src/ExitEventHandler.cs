namespace RENBEMEX.MIS.UI
{
	/// <summary>
	/// Called by the exit dialog's OK with the state of its check box.
	/// </summary>
	public delegate void ExitEventHandler(bool isChecked);
}
