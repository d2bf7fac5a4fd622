using Assets.Game.Scripts.SmartFoxService.Services;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Assets.Game.Scripts.Commands
{
	/// <summary>
	/// Handles the "$SUPL" push sent when an admin changes a user's privilege level: the known
	/// user gets the new PrivilegeId, which the admin buttons and list icons read when next shown.
	/// </summary>
	internal class CheckPrivilegeIdUpdateCommand : Command
	{
		[Inject]
		public string Command { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }

		public override void Execute()
		{
			if (Command != SmartFoxExtensionCommands.SetUserPrivilegeLevel) return;

			var name = Data.GetUtfString("name");
			User user = SmartFoxService.IsItMe(name) ? SmartFoxService.Me : SmartFoxService.Client.UserManager.GetUserByName(name);
			// A user this client does not know is skipped.
			if (user != null) user.PrivilegeId = Data.GetInt("num");
			Fail();
		}
	}
}
