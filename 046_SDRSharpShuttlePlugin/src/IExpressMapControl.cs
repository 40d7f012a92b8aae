/*
 * Contract for an editor of one device's Express assignments: five buttons numbered 4 to 8, plus
 * jog and shuttle, opened for a DeviceNo with ShowMap and read or set through these properties.
 */
using System.Windows.Forms;

namespace SDRSharp.ShuttlePlugin
{
    public interface IExpressMapControl
    {
        /// <summary>
        /// 映射控件将使用来自传入映射程序的Load和Save
        /// </summary>
        /// <param name="device"></param>
        void ShowMap(DeviceNo device, MappingPersister settingsMap);

        ButtonMapping Button4Map { get; set; }
        ButtonMapping Button5Map { get; set; }
        ButtonMapping Button6Map { get; set; }
        ButtonMapping Button7Map { get; set; }
        ButtonMapping Button8Map { get; set; }
        JogMapping JogMap { get; set; }
        ShuttleMapping ShuttleMap { get; set; }
        DeviceNo DeviceNumber { get; set; }
    }
}
