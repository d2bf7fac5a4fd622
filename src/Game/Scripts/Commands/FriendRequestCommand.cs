/*
 * Turns an incoming friend request into an accept-or-reject alert, unless requests from that user
 * are already blocked. The alert id includes the sender's name, so a repeat request from the same
 * user replaces the earlier alert. The command is retained while the alert waits. It is released
 * when either button calls Result, which accepts through the profile service or blocks further
 * requests.
 */
using Assets.Core.LocalizationService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.Game.Scripts.Signals;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.AlertViews;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.Commands
{
	internal class FriendRequestCommand : Command
	{
		[Inject]
		public User User { get; set; }
		[Inject]
		public IUserProfileService UserProfileService { get; set; }
		[Inject]
		public IFriendsService FriendsService { get; set; }
		[Inject]
		public DestroyAlertViewWithIdSignal DestroyAlertViewWithId { get; set; }
		[Inject]
		public ShowAlertSignal ShowAlert { get; set; }
		[Inject]
		public ILocalizationService LocalizationService { get; set; }
		
		public override void Execute()
		{
			if (this.FriendsService.IsRequestsBlocked(this.User)) return;

			// Retain keeps the command, and its injected User, available to the button callbacks.
			Retain();

			// For a user named "u42" the id is "friendRequest_u42".
			var alertId = "friendRequest_" + User.Name;
			DestroyAlertViewWithId.Dispatch(alertId);
			ShowAlert.Dispatch(new AlertVO
			{
				Id = alertId,
				Text = LocalizationService._("{0} size arkadaşlık isteği gönderdi.", User.ScreenName()),
				Buttons = new[]{new AlertButtonVO {
									Color = AlertButtonVO.AlertButtonColor.Green,
									Text  = LocalizationService._("KABUL ET"),
									OnClicked = ()=> Result(true)
								},
								new AlertButtonVO {
									Color = AlertButtonVO.AlertButtonColor.Red,
									Text  = LocalizationService._("RED ET"),
									OnClicked = ()=> Result(false)
								}}
			});
		}

		private void Result(bool accepted)
		{
			// Rejecting also blocks, so the next request from this user stops at the
			// IsRequestsBlocked check in Execute.
			if (accepted)
				this.UserProfileService.AcceptFriendRequest(User);
			else
				this.FriendsService.BlockRequests(User);

			Release();
		}
	}
}
