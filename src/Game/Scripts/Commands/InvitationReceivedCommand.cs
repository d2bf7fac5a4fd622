/*
 * Queues a received game invitation on the invite-request view when the player can act on it. The
 * inviter must be allowed to invite, and the player must be in a room other than "lobby" and not
 * in a game. The invitation's isSuccess parameter must also be true. When all checks pass, the
 * inviter is blocked from further invites and the view is fetched or created to hold the queue.
 */
using Assets.Core.ViewManagerService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities.Invitation;

namespace Assets.Game.Scripts.Commands
{
	internal class InvitationReceivedCommand : Command
	{
		[Inject]
		public Invitation Invitation { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public IRoomService RoomService { get; set; }
		[Inject]
		public IViewManagerService ViewManagerService { get; set; }

		public override void Execute()
		{
			// The conditions short-circuit left to right, so CurrentRoom.Name is read only when
			// CurrentRoom is not null.
			if (!RoomService.CanInvite(Invitation.Inviter) || RoomService.CurrentRoom == null || RoomService.CurrentRoom.Name == "lobby" || this.RoomService.CurrentGame != null) return;
			var isSuccess = this.Invitation.Params.GetBool("isSuccess");
			if (!isSuccess) return;
			// Blocking happens only after every check passes, so a rejected invitation leaves the
			// inviter free to invite again.
			RoomService.AddToInviteBlocked(Invitation.Inviter);
			var inviteRequestView = ViewManagerService.Get<InviteRequestView>(true);
			inviteRequestView.Queue.Add(this.Invitation);
		}
	}
}
