using System.Linq;

namespace SDRSharp.SatelliteTracker
{
	/// <summary>
	/// Define an interface for satellite tracking applications to hook into various satellite tracking software
	/// </summary>
	interface ITracker
	{
		/// <summary>
		/// Get the application name of the tracking software
		/// </summary>
		/// <returns>Application Name</returns>
		string ApplicationName();

		/// <summary>
		/// Get the current Satellite
		/// </summary>
		/// <returns>Current satellite in orbit</returns>
		Satellite GetCurrentSatellite();

		/// <summary>
		/// Connect to the satellite tracking software
		/// </summary>
		void Connect();

		/// <summary>
		/// Disconnect from the satellite tracking software
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Determine if the satellite tracking software is connected
		/// </summary>
		/// <returns>True/False</returns>
		bool IsConnected();
	}
}
