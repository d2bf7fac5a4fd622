/*
 * Runs with the user, data and event injected, though none of them is read. When a purchase record
 * is stored, the record is parsed from JSON into a BoughtItemVO and reported through
 * SmartFoxService.PurchaseCompleted. The record is then deleted and the deletion saved, so the
 * next login does not report it again.
 */
using Assets.Core.PersistenceService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.Views.PurchaseViews;
using Assets.StrangeIoC.scripts.strange.extensions.command.impl;
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Game.Scripts.Commands
{
	/// <summary>
	/// After login, reports a purchase that PurchaseViewMediator saved under "BoughtItem" while
	/// offline, then forgets it.
	/// </summary>
	internal class CheckPurchasedItemsCommand : Command
	{
		[Inject]
		public User User { get; set; }
		[Inject]
		public ISFSObject Data { get; set; }
		[Inject]
		public BaseEvent Event { get; set; }
		[Inject]
		public ISmartFoxService SmartFoxService { get; set; }
		[Inject]
		public IPersistenceService PersistenceService { get; set; }

		public override void Execute()
		{
			// With no saved purchase the command ends without doing anything.
			if (!PersistenceService.HasKey("BoughtItem")) return;

			var item = JsonUtility.FromJson<BoughtItemVO>(PersistenceService.GetString("BoughtItem"));
			SmartFoxService.PurchaseCompleted(item.StoreId, item.TransactionId, item.Receipt);
			// The record is removed as soon as PurchaseCompleted returns; nothing here waits for
			// the server's answer.
			PersistenceService.DeleteKey("BoughtItem");
			PersistenceService.Save();
		}
	}
}
