/*
 * Contract for an editor of one device's Pro assignments: fifteen buttons numbered 0 to 14, plus
 * jog and shuttle. ShowMap opens it for a device slot with a MappingPersister, the properties
 * expose the same values for reading and setting, and DeviceNumber carries a primary or secondary
 * DeviceNo.
 */
using System.Windows.Forms;

namespace SDRSharp.ShuttlePlugin
{
    public interface IProMapControl
    {
        /// <summary>
        /// Mapping controls will use Load and Save from their passed in mapper
        /// </summary>
        /// <param name="device"></param>
        void ShowMap(DeviceNo device, MappingPersister settingsMap);

        /// <summary>
        /// Button numbers match the ones StatusMinder handles for SHUTTLEPRO2 events, 0 to 14.
        /// </summary>
        ButtonMapping Button0Map { get; set; }
        ButtonMapping Button1Map { get; set; }
        ButtonMapping Button2Map { get; set; }
        ButtonMapping Button3Map { get; set; }
        ButtonMapping Button4Map { get; set; }
        ButtonMapping Button5Map { get; set; }
        ButtonMapping Button6Map { get; set; }
        ButtonMapping Button7Map { get; set; }
        ButtonMapping Button8Map { get; set; }
        ButtonMapping Button9Map { get; set; }
        ButtonMapping Button10Map { get; set; }
        ButtonMapping Button11Map { get; set; }
        ButtonMapping Button12Map { get; set; }
        ButtonMapping Button13Map { get; set; }
        ButtonMapping Button14Map { get; set; }
        JogMapping JogMap { get; set; }
        ShuttleMapping ShuttleMap { get; set; }
        DeviceNo DeviceNumber { get; set; }
    }
}
