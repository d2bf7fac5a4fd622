/*
 * Tracks the local player's seat and whose turn it is in the current SmartFox game room, and maps
 * seat numbers to on-screen positions relative to the local player. Seats are 1-based.
 * CalculateSlot rotates around the table, and GetPosition and GetSlot build on it, with the local
 * seat always drawn at the bottom. Setting ActiveSlot remembers the prior turn holder and fires
 * IngameActiveSlotChanged. A listener on room-variable updates keeps the current and previous
 * Canak values of the joined room.
 */
using Assets.StrangeIoC.scripts.strange.extensions.injector;
using System.Collections.Generic;
using Assets.Game.Scripts.IngameService.Models.Interfaces;
using Assets.Game.Scripts.IngameService.Models.VOs;
using Assets.Game.Scripts.Signals.API;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.Interfaces;
using Assets.Game.Scripts.SmartFoxService.Signals;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Game.Scripts.IngameService.Models
{
	class IngameModel : IIngameModel
	{
		/// <summary>
		/// Latest Canak value seen for the current room; LastCanak holds the value before it.
		/// </summary>
		private int _currentCanak;
		/// <summary>
		/// Last seat that actually held the turn; -1 until a turn has passed from a seat.
		/// </summary>
		private int _previousSlot = -1;
		/// <summary>
		/// Seat whose turn it is; -1 means no one.
		/// </summary>
		private int _activeSlot = -1;
		private readonly Dictionary<IngamePlayerPosition, RectTransform> _playerIndicators = new Dictionary<IngamePlayerPosition, RectTransform>();

		[Inject]
		public IRoomService RoomService { get; set; }

		[Inject]
		public SmartFoxRoomVariablesUpdateSignal SmartFoxRoomVariablesUpdate { get; set; }

		[Inject]
		public IngameActiveSlotChangedSignal IngameActiveSlotChanged { get; set; }

		public int LastCanak { get; set; }

		public bool IsGameViewAdded { get; set; }

		public bool AmISpectator
		{
			// Reset sets Slot to 0, so a player counts as a spectator until a seat is assigned.
			get { return Slot <= 0; }
		}

		public bool AmIOwner
		{
			get { return RoomService.CurrentGame != null && Slot == GameRoomHelper.OwnerSlot(RoomService.CurrentGame); }
		}

		public int Slot { get; set; }

		/// <summary>
		/// In a 4-seat room this is the opposite seat, at offset 2: Slot 3 gives partner 1. Without
		/// a room the offset defaults to 2.
		/// </summary>
		public int PartnerSlot => CalculateSlot(RoomService.CurrentGame != null ? RoomService.CurrentGame.MaxUsers / 2 : 2);

		/// <summary>
		/// Spectators (Slot &lt; 1) see the table from the owner's seat, or from seat 1 when no
		/// room is joined, so the layout math always has a real seat.
		/// </summary>
		public int SlotFixed => Slot < 1 ? (RoomService.CurrentGame != null ? GameRoomHelper.OwnerSlot(RoomService.CurrentGame) : 1) : Slot;

		public bool OpenGameStartingView { get; set; }

		public bool WaitForPotAnimation { get; set; } = false;

		public ISFSObject GameFinishedData { get; set; }

		public int PreviousSlot => _previousSlot;

		public IngamePlayerPosition PreviousPosition => _previousSlot <= 0 || (RoomService.CurrentGame != null && _previousSlot > RoomService.CurrentGame.MaxUsers) ? IngamePlayerPosition.None : GetPosition(_previousSlot);

		public int ActiveSlot
		{
			get { return _activeSlot; }
			set
			{
				// The value is clamped to -1..MaxUsers, or to 4 without a room: 7 in a 4-seat room
				// becomes 4. 0 is allowed and maps to position None.
				int nextSlot = Mathf.Clamp(value, -1, RoomService.CurrentGame != null ? RoomService.CurrentGame.MaxUsers : 4);
				if (_activeSlot == nextSlot) return;
				// Clearing the turn to -1 leaves _previousSlot alone, so it keeps naming the last
				// real turn holder.
				if (_activeSlot != -1)
				{
					_previousSlot = _activeSlot;
				}
				_activeSlot = nextSlot;
				IngameActiveSlotChanged.Dispatch(ActiveSlot, ActivePosition);
			}
		}

		public IngamePlayerPosition ActivePosition
		{
			get { return _activeSlot <= 0 || (RoomService.CurrentGame != null && _activeSlot > RoomService.CurrentGame.MaxUsers) ? IngamePlayerPosition.None : GetPosition(_activeSlot); }
			// None clears the turn to -1. Other positions go through GetSlot, which returns the
			// local seat for Bottom.
			set { ActiveSlot = value == IngamePlayerPosition.None ? -1 : GetSlot(value); }
		}

		public float MaxPlayTimeSecs { get; set; } = 30f;

		public IngameModel()
		{
			// This runs before injection, while RoomService is still null, and Reset checks for
			// that.
			Reset();
		}

		[PostConstruct]
		public void PostConstruct()
		{
			// Reset runs again now that RoomService is set, so the Canak values start from the
			// joined room. The cleared turn state is then broadcast before listening for updates.
			Reset();
			IngameActiveSlotChanged.Dispatch(ActiveSlot, ActivePosition);

			SmartFoxRoomVariablesUpdate.AddListener(OnSmartFoxRoomVariablesUpdate);
		}

		private void OnSmartFoxRoomVariablesUpdate(Room room, string[] keys, BaseEvent e)
		{
			if (RoomService.CurrentGame == null || room.Id != RoomService.CurrentGame.Id)
			{
				return;
			}

			// If the Canak value goes from 10 to 25, LastCanak becomes 10 and _currentCanak
			// becomes 25. An unchanged value leaves both alone.
			if (GameRoomHelper.Canak(room) != _currentCanak)
			{
				// canak value changed, fetch new recent value
				LastCanak = _currentCanak;
				_currentCanak = GameRoomHelper.Canak(room);
			}
		}

		public void Reset()
		{
			// Both values start equal, so no change shows until the room's value moves.
			_currentCanak = RoomService != null && RoomService.CurrentGame != null ? GameRoomHelper.Canak(RoomService.CurrentGame) : 0;
			LastCanak = _currentCanak;
			IsGameViewAdded = false;
			OpenGameStartingView = false;
			_previousSlot = -1;
			_activeSlot = -1;
			Slot = 0;

			ClearPlayerIndicators();
		}

		public void ClearPlayerIndicators()
		{
			_playerIndicators.Clear();
		}

		public void RegisterPlayerIndicator(IngamePlayerPosition position, RectTransform transform)
		{
			// Removing before adding makes re-registration replace the entry instead of throwing
			// on a duplicate key.
			_playerIndicators.Remove(position);
			_playerIndicators.Add(position, transform);
		}

		public RectTransform GetPlayerIndicator(IngamePlayerPosition position)
		{
			return _playerIndicators.ContainsKey(position) ? _playerIndicators[position] : null;
		}

		public RectTransform GetPlayerIndicator(int slot)
		{
			// Unseated or out-of-range slots map to None, which finds nothing unless an indicator
			// was registered under None.
			var position = GetPosition(slot);
			return _playerIndicators.ContainsKey(position) ? _playerIndicators[position] : null;
		}

		public IngamePlayerPosition GetPosition(int slot, int maxPlayers = -1)
		{
			// maxPlayers only chooses between the 2-seat layout and the 4-position layout. The
			// seat arithmetic in CalculateSlot still uses the room's MaxUsers, or 4.
			if (maxPlayers <= 0)
			{
				if (RoomService.CurrentGame != null)
				{
					maxPlayers = RoomService.CurrentGame.MaxUsers;
				}
				else
				{
					maxPlayers = 4;
				}
			}

			// specific part for 2 player games
			if (maxPlayers == 2)
			{
				if (slot == SlotFixed)
				{
					return IngamePlayerPosition.Bottom;
				}

				if (slot == CalculateSlot(1))
				{
					return IngamePlayerPosition.Top;
				}

				return IngamePlayerPosition.None;
			}


			// Positions run from the local seat: +1 Right, +2 Top, +3 Left. With SlotFixed 2 in a
			// 4-seat room, slot 3 is Right, 4 is Top and 1 is Left. Offsets past 3 give None.
			if (slot == SlotFixed)
			{
				return IngamePlayerPosition.Bottom;
			}

			if (slot == CalculateSlot(1))
			{
				return IngamePlayerPosition.Right;
			}

			if (slot == CalculateSlot(2))
			{
				return IngamePlayerPosition.Top;
			}

			if (slot == CalculateSlot(3))
			{
				return IngamePlayerPosition.Left;
			}

			return IngamePlayerPosition.None;
		}

		public int GetSlot(IngamePlayerPosition position, int maxPlayers = -1)
		{
			if (maxPlayers <= 0)
			{
				if (RoomService.CurrentGame != null)
				{
					maxPlayers = RoomService.CurrentGame.MaxUsers;
				}
				else
				{
					maxPlayers = 4;
				}
			}

			// specific part for 2 player games
			if (maxPlayers == 2)
			{
				// In a 2-seat room Top is the other seat, and every other position is the local
				// seat.
				return position == IngamePlayerPosition.Top ? CalculateSlot(1) : SlotFixed;
			}

			if (position == IngamePlayerPosition.Right)
			{
				return CalculateSlot(1);
			}
			
			if (position == IngamePlayerPosition.Top)
			{
				return CalculateSlot(2);
			}
			
			if (position == IngamePlayerPosition.Left)
			{
				return CalculateSlot(3);
			}

			// Bottom and None both resolve to the local seat.
			return SlotFixed;
		}

		/// <summary>
		/// Returns the seat that is add steps away from currentSlot (SlotFixed by default),
		/// wrapping within 1..maxPlayers.
		/// </summary>
		public int CalculateSlot(int add, int currentSlot = -1, int maxPlayers = -1)
		{
			if (currentSlot <= 0)
			{
				currentSlot = SlotFixed;
			}

			if (maxPlayers <= 0)
			{
				if (RoomService.CurrentGame != null)
				{
					maxPlayers = RoomService.CurrentGame.MaxUsers;
				}
				else
				{
					maxPlayers = 4;
				}
			}

			// C# % keeps the sign, so a negative offset becomes the matching forward step: -1 with
			// 4 players becomes 3.
			add %= maxPlayers;

			if (add < 0)
				add = maxPlayers + add;

			// Shift to 0-based, add, wrap, then shift back. Seat 4 plus 1 with 4 players gives
			// (3+1)%4+1 = 1.
			return ((currentSlot - 1) + add) % maxPlayers + 1;
		}
	}
}
