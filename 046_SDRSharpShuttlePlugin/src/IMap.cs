/*
 * Describes one complete set of assignments for both device kinds, with Initialize, Load and Save
 * for its lifecycle. Pro members cover buttons 0 to 14 plus shuttle and jog; Express members cover
 * buttons 4 to 8 plus shuttle and jog.
 */
namespace SDRSharp.ShuttlePlugin
{
    public interface IMap
    {
        void Initialize();
        void Load();
        void Save();

        ButtonMapping ProButton0 { get; set; }
        ButtonMapping ProButton1 { get; set; }
        ButtonMapping ProButton2 { get; set; }
        ButtonMapping ProButton3 { get; set; }
        ButtonMapping ProButton4 { get; set; }
        ButtonMapping ProButton5 { get; set; }
        ButtonMapping ProButton6 { get; set; }
        ButtonMapping ProButton7 { get; set; }
        ButtonMapping ProButton8 { get; set; }
        ButtonMapping ProButton9 { get; set; }
        ButtonMapping ProButton10 { get; set; }
        ButtonMapping ProButton11 { get; set; }
        ButtonMapping ProButton12 { get; set; }
        ButtonMapping ProButton13 { get; set; }
        ButtonMapping ProButton14 { get; set; }
        ShuttleMapping ProShuttle { get; set; }
        JogMapping ProJog { get; set; }

        /// <summary>
        /// Numbering starts at 4 to match the button numbers StatusMinder receives for an Express
        /// device, so button 6 corresponds to ExpressButton6.
        /// </summary>
        ButtonMapping ExpressButton4 { get; set; }
        ButtonMapping ExpressButton5 { get; set; }
        ButtonMapping ExpressButton6 { get; set; }
        ButtonMapping ExpressButton7 { get; set; }
        ButtonMapping ExpressButton8 { get; set; }
        ShuttleMapping ExpressShuttle { get; set; }
        JogMapping ExpressJog { get; set; }
    }
}
