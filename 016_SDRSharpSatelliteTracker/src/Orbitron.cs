using System;
using System.Linq;
using NDde.Client;
using System.Text.RegularExpressions;
using System.Globalization;

namespace SDRSharp.SatelliteTracker
{
	class Orbitron : ITracker
	{
		/// <summary>
		/// Name of the Software 
		/// </summary>
		private const string _applicationName = "Orbitron";

		/// <summary>
		/// Wrapper client to get satellite tracking data from Orbitron Tracking Software
		/// </summary>
		private DdeClient _client;

		/// <summary>
		/// Most recently parsed satellite data
		/// </summary>
		private Satellite _sat;

		/// <summary>
		/// Returns the name of the tracking application
		/// </summary>
		/// <returns>Name of the tracking app</returns>
		public string ApplicationName()
		{
			return _applicationName;
		}


		/// <summary>
		/// Creates a new Satellite Tracker client
		/// </summary>
		public Orbitron()
		{
			// The DDE service name must match the tracking application's name, and the topic is
			// Tracking.
			_client = new DdeClient(_applicationName, "Tracking");
			_client.Advise += new EventHandler<DdeAdviseEventArgs>(client_Advise);
		}

		/// <summary>
		/// Get the current satellite data
		/// </summary>
		/// <returns>Current Satellite Tuning Data</returns>
		public Satellite GetCurrentSatellite()
		{
			return _sat;
		}

		/// <summary>
		/// Connect the satellite tracking sofetware
		/// </summary>
		public void Connect()
		{
			if (!_client.IsConnected)
			{
				_client.Connect();
				// Subscribes to TrackingDataEx with a one-minute timeout; the true flag asks for
				// the data with each change notice rather than a bare notice.
				_client.StartAdvise("TrackingDataEx", 1, true, (int)TimeSpan.FromMinutes(1).TotalMilliseconds);
			}
		}

		/// <summary>
		/// Disconnect the satellite tracking sofetware
		/// </summary>
		public void Disconnect()
		{
			if (_client.IsConnected)
			{
				_client.Disconnect();
			}
		}

		/// <summary>
		/// Determine if the satellite tracking software is connected
		/// </summary>
		/// <returns></returns>
		public bool IsConnected()
		{
			return _client.IsConnected;
		}

		/// <summary>
		/// Parse the raw satellite tracking response
		/// </summary>
		/// <param name="advise">string to parse</param>
		/// <returns>Satellite object containing parsed data from client software</returns>
		private Satellite parseAdvise(string advise)
		{
			Satellite sat = null;
			// Expects SN"name" AZ.. EL.. DN.. in that order, with the numbers separated by single
			// spaces.
			GroupCollection gc = new Regex("SN\"(?<Name>[^\"]*)\" AZ(?<Azimuth>[^ ]+) EL(?<Elevation>[^ ]+) DN(?<DownlinkCorrectedHz>[^ ]+).*").Match(advise).Groups;
			// A failed match still has one group plus the named ones, so the count test alone
			// passes even then; the whole-match group's success is checked as well.
			if ((gc != null) && gc[0].Success && (gc.Count > 3))
			{
				sat = new Satellite();
				sat.RawData = advise;
				sat.Name = gc["Name"].Value;
				try
				{
					// On a conversion failure the fields not yet set stay 0, so a satellite is
					// still returned with partial data.
					sat.DownlinkCorrectedHz = Convert.ToInt64(gc["DownlinkCorrectedHz"].Value);
					sat.Azimuth = Convert.ToSingle(gc["Azimuth"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
					sat.Elevation = Convert.ToSingle(gc["Elevation"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
				}
				catch (Exception ex)
				{
					sat.RawData = ex.Message + " " + advise;
				}
			}
			return sat;
		}

		/// <summary>
		/// Advice client recieved a message
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void client_Advise(object sender, DdeAdviseEventArgs args)
		{
			string tid = args.Text;
			// Runs on the DDE callback, not the UI timer, and replaces the stored satellite whole,
			// so readers never see a half-filled object.
			_sat = parseAdvise(tid);
		}
	}
}
