// Stand-in for OmniRig's COM type library (namespace OmniRig): the rig parameter flags, with
// OmniRig's values, of the modes the plug-ins read and write.
namespace OmniRig
{
    public enum RigParamX
    {
        PM_UNKNOWN = 0x1,
        PM_CW_U = 0x800000,
        PM_CW_L = 0x1000000,
        PM_SSB_U = 0x2000000,
        PM_SSB_L = 0x4000000,
        PM_DIG_U = 0x8000000,
        PM_DIG_L = 0x10000000,
        PM_AM = 0x20000000,
        PM_FM = 0x40000000
    }
}
