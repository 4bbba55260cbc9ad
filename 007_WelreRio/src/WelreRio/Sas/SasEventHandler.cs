namespace WelreRio.Sas
{
	/// <summary>
	/// Represents the method that handles the RowUpdating event.
	/// </summary>
	public delegate void SasRowUpdatingEventHandler(object sender, SasRowUpdatingEventArgs e);

	/// <summary>
	/// Represents the method that handles the RowUpdated event.
	/// </summary>
	public delegate void SasRowUpdatedEventHandler(object sender, SasRowUpdatedEventArgs e);
}
