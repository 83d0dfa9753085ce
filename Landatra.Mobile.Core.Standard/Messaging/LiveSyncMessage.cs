/*
 * An MvvmCross messenger message that carries a SyncSlideModel, the live slide position, from a
 * sender to the subscribers of this message type.
 */
using MvvmCross.Plugin.Messenger;
using Landatra.Mobile.Core.Standard.Model;

namespace Landatra.Mobile.Core.Standard.Messaging
{
    public class LiveSyncMessage : MvxMessage
    {
        public LiveSyncMessage(object sender, SyncSlideModel syncSlideModel) : base(sender)
        {
            SyncSlideModel = syncSlideModel;
        }
        public SyncSlideModel SyncSlideModel { get; set; }
    }
}
