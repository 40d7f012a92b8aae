namespace SDRSharp.OmniRigSync
{
    public partial class OmniRigSyncPlugin
    {
        /// <summary>
        /// Hooks the engine's change events to the handlers, which act only for the selected rig.
        /// </summary>
        private void SubscribeToEvents()
        {
            OmniRigEngine.ParamsChange += OmniRigEngine_ParamsChange;
            OmniRigEngine.StatusChange += OmniRigEngine_StatusChange;
            EventsSubscribed = true;
        }
    }
}
