/*
 * Receives the injected row view and does nothing on registration, since the chat panel mediator
 * configures each row directly.
 */
using Assets.StrangeIoC.scripts.strange.extensions.mediation.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using UnityEngine;

namespace Assets.Game.Scripts.Views.IngameViews
{

	internal class IngameChatUserItemViewMediator : Mediator
	{

		[Inject]
		public IngameChatUserItemView View { get; set; }

		public override void OnRegister ()
		{

		}

    }

}
