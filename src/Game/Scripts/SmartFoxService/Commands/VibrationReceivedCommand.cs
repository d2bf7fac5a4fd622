/*
 * Handles a "$V" extension response: when the PrivateChat setting is 1 it finds the sender by
 * name, writes a localized notice from that sender into the private chat with the local user, and
 * dispatches VibrationReceivedSignal with the sender. Other command codes return early without
 * Fail.
 */
namespace Assets.Game.Scripts.SmartFoxService.Commands
{
    using Assets.Core.LocalizationService.Services.Interfaces;
    using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
    using Assets.Game.Scripts.SmartFoxService.Signals;
    using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
    using Assets.StrangeIoC.scripts.strange.extensions.injector;
    using Sfs2X.Core;
    using Sfs2X.Entities.Data;

    internal class VibrationReceivedCommand : Command
    {
        [Inject]
        public string Command { get; set; }

        [Inject]
        public ISFSObject Data { get; set; }

        [Inject]
        public BaseEvent Event { get; set; }

        [Inject]
        public IChatService ChatService { get; set; }

        [Inject]
        public ISmartFoxService SmartFoxService { get; set; }

        [Inject]
        public ILocalizationService LocalizationService { get; set; }

        [Inject]
        public VibrationReceivedSignal VibrationReceived { get; set; }

        public override void Execute()
        {
            if (this.Command != "$V")
            {
                return;
            }

            // With PrivateChat not 1 the response is still consumed: control skips straight to
            // Fail.
            if (this.SmartFoxService.Settings.PrivateChat == 1)
            {
                string senderName = this.Data.GetUtfString("sender");
                var sender = this.SmartFoxService.Client.UserManager.GetUserByName(senderName);

                // An unknown sender name gives null from GetUserByName, and then neither the chat
                // entry nor the signal is produced.
                if (sender != null)
                {
                    // The notice text goes through LocalizationService._ and carries no extra
                    // payload, hence null; the chat entry is added before the signal fires.
                    this.ChatService.AddPrivateChat(sender, this.SmartFoxService.Me, this.LocalizationService._("titreşim gönderdi."), null);
                    this.VibrationReceived.Dispatch(sender);
                }
            }

            // Fail runs for every "$V" response, whatever the setting or sender lookup gave.
            this.Fail();
        }
    }
}
