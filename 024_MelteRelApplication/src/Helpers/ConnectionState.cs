namespace MelteRel.Application.Helpers
{
	/// <summary>
	/// Define the connection state
	/// </summary>
	public enum ConnectionState
	{
		/// <summary>
		/// Connecting
		/// </summary>
		Connecting,

		/// <summary>
		/// Online
		/// </summary>
		Online,

		/// <summary>
		/// Disconnected
		/// </summary>
		Offline
	};
}
