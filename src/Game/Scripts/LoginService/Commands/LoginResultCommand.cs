/*
 * Handles each LoginResult dispatch. A failed login clears stored authentication data for the VO's
 * type. Every result, success or failure, is then sent to analytics with its type, status and
 * identity fields.
 */
using Assets.Core.AnalyticsService.Services.Interfaces;
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.LoginService.Services.VOs;
using Assets.Game.Scripts.LoginService.Services.Interfaces;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using System.Collections.Generic;

namespace Assets.Game.Scripts.LoginService.Commands
{
	class LoginResultCommand : Command
	{
		[Inject]
		public bool Status { get; set; }

		[Inject]
		public LoginInfoVO VO { get; set; }

		[Inject]
		public ILoginService LoginService { get; set; }

		[Inject]
		public IAnalyticsService AnalyticsService { get; set; }

		public override void Execute()
		{
			if (!Status)
			{
				LoginService.ClearAuthenticationData(true, VO.Type);
			}
			// Facebook logins send a null id, because their Id holds the access token or the
			// Facebook user id. Other types send their Id.
			AnalyticsService.Router.LogLogin(VO.Type.ToString(), Status, new Dictionary<string, object> {
				{ "id", VO.Type == LoginType.FACEBOOK ? null : VO.Id },
				{ "username", VO.Username },
			});
		}
	}
}
