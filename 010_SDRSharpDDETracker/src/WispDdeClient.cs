/*
 * Wraps an NDde DDE client bound to one server application and topic, subscribes to one item, and
 * turns each text update into an AdviseArrivedEventArgs raised through AdviseArrivedEvent. The
 * constructor wires the library's Advise and Disconnected events, so updates only flow after
 * TryConnect succeeds and StartAdvise is called. StartAdvise does nothing while disconnected. A
 * disconnect is forwarded as ServerDisconnectEvent only when the server initiated it. Any parse
 * failure is written to the console and no event is raised for that update.
 */
using System;
using System.Globalization;
using NDde.Client;

namespace SDRSharp.DDETracker
{
    public class WispDdeClient
    {
        public event AdviseArrivedDelegate AdviseArrivedEvent;
        public event ServerDisconnectDelegate ServerDisconnectEvent;

        private string _applicationName;
        private string _linkTopic;
        private string _linkItem;
        /// <summary>
        /// Created once in the constructor, so the application and topic cannot change for this
        /// instance.
        /// </summary>
        private readonly DdeClient _client;

        public string ApplicationName
        {
            get
            {
                return _applicationName;
            }
        }

        public string LinkTopic
        {
            get
            {
                return _linkTopic;
            }
        }

        public string LinkItem
        {
            get
            {
                return _linkItem;
            }
        }

        public bool IsConnected
        {
            get
            {
                return _client.IsConnected;
            }
        }

        public WispDdeClient(string appName, string topic, string item)
        {
            _applicationName = appName;
            _linkTopic = topic;
            _linkItem = item;
            _client = new DdeClient(_applicationName, _linkTopic);
            _client.Advise += client_Advise;
            _client.Disconnected += client_Disconnected;
        }

        public void StartAdvise()
        {
            if (_client.IsConnected)
            {
                // Requests a hot advise loop in format 1 for the configured item, waiting up to
                // 60000 ms for the server to accept it.
                _client.StartAdvise(_linkItem, 1, true, 60000);
            }                
        }

        public void Disconnect()
        {
            if (_client.IsConnected)
            {
                _client.Disconnect();
            }
        }

        public int TryConnect()
        {
            if (!_client.IsConnected)
            {
                // The library's result code is returned unchanged. The already-connected branch
                // below returns 0 without trying again.
                int dummy = _client.TryConnect();
                return dummy;
            }
            else
            {
                return 0;
            }
        }

        private void client_Advise(object sender, DdeAdviseEventArgs args)
        {
            // Updates with empty or null text are dropped before any event is built.
            if(string.IsNullOrEmpty(args.Text))
            {
                return;
            }

            AdviseArrivedEventArgs advargs = new AdviseArrivedEventArgs();
            // Construct message from args.Text:
            //e.g.: "SN<Name> AZ<Azimuth_Float> EL<Elevation_Float> DN<DownLink_Frequency_Int>"
            try
            {
                // Splitting on single spaces leaves empty tokens where spaces repeat. The length
                // check below skips them.
                string[] stringArray = args.Text.Split(' ');
                if(stringArray.Length < 4)
                {
                    return; //We should have at least 4 commands SN AZ EL DN
                }
                int commandCounter = 0;
                string name = string.Empty;
                string azimuth = string.Empty;
                string elevation = string.Empty;
                string downLinkFrequency = string.Empty;
                CultureInfo ci = CultureInfo.InvariantCulture;
                foreach (string command in stringArray)
                {
                    // Tokens shorter than three characters hold a prefix with no value, such as
                    // "AZ", and are ignored.
                    if (command.Length < 3)
                    {
                        continue;
                    }
                    // Prefixes match regardless of case, so "az12.5" sets the azimuth to "12.5".
                    switch (command.Substring(0, 2).ToUpper())
                    {
                        case "SN":
                            if (name.Length == 0) commandCounter++;
                            name = command.Remove(0, 2);
                            break;
                        case "AZ":
                            if (azimuth.Length == 0) commandCounter++;
                            azimuth = command.Remove(0, 2);
                            break;
                        case "EL":
                            if (elevation.Length == 0) commandCounter++;
                            elevation = command.Remove(0, 2);
                            break;
                        case "DN":
                            if (downLinkFrequency.Length == 0) commandCounter++;
                            downLinkFrequency = command.Remove(0, 2);
                            break;
                    }
                    // This counts distinct prefixes. A repeated prefix overwrites its field and
                    // is not counted again.
                    if (commandCounter == 4) //SN AZ EL DN
                    {
                        break;
                    }
                }

                // If any of the four prefixes is missing, the event still fires, but with only
                // RawData set. Name is null and the numeric fields are zero.
                if (commandCounter == 4) //SN AZ EL DN
                {
                    //Determine if . or , is used, (failsafe if . is enforced outside this function)
                    if (azimuth.Contains(".") || elevation.Contains("."))
                        ci = CultureInfo.InvariantCulture; //Expect "." e.g. 1.234
                    else if (azimuth.Contains(",") || elevation.Contains(","))
                        ci = CultureInfo.CurrentCulture; // Expect "," e.g. 1,234
                    //else .. leave default if unknown separator is used..
                    //Write in advargs in case of no exception:
                    advargs.Name = name;
                    // Example: "AZ123.4" gives "123.4", parsed with the invariant culture as
                    // 123.4. A value with a comma is parsed with the machine's current culture
                    // instead.
                    advargs.Azimuth = Convert.ToSingle(azimuth, ci);
                    advargs.Elevation = Convert.ToSingle(elevation, ci);
                    // The frequency uses the culture chosen for the angles. "DN145800000" gives
                    // 145800000, while a value with a decimal point throws, and the catch below
                    // suppresses the event.
                    advargs.DownLinkFrequency = Convert.ToInt64(downLinkFrequency, ci);
                }
                //In addition to the parsed string, the RAW data is transfered, its easier to parse it in the GUI
                advargs.RawData = args.Text;
                if (advargs.Name != null)
                {
                    // Cleaning applies only when a name was parsed, so RawData keeps the text
                    // exactly as received.
                    advargs.Name = ReplaceESCSymbols(advargs.Name);
                }

                if (AdviseArrivedEvent != null)
                {
                    AdviseArrivedEvent(this, advargs);
                }
            }
            catch (Exception e)
            {
                // Every exception from parsing or from a subscriber ends here, so the DDE callback
                // never sees it.
                Console.WriteLine("Exception {0}", e.Message);
            }
        }

        private string ReplaceESCSymbols(string name)
        {
            string output;
            // Replacing with null removes each match. Only the full platform newline sequence is
            // removed, not a lone line feed.
            output = name.Replace(System.Environment.NewLine, null);
            output = output.Replace("\0", null); //ESC-Symbol at end of NDDE String
            output = output.Replace(" ", null); //SDR-Sharp doesnt like names with spaces in CallSign
            return output;
        }

        private void client_Disconnected(object sender, DdeDisconnectedEventArgs e)
        {
            // A disconnect started by this client through Disconnect is not reported to
            // subscribers.
            if (e.IsServerInitiated)
            {
                if (ServerDisconnectEvent != null)
                {
                    ServerDisconnectEvent(this);
                }
            }
        }
    }
}
