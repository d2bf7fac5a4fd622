/*
 * Table state for one game: the local slot and read-only partner, fixed and previous slots, active
 * slot and position, spectator and owner flags, timing and finish data, and RectTransform
 * indicators registered per IngamePlayerPosition. GetPosition and GetSlot convert between slots
 * and positions with maxPlayers defaulting to -1, and CalculateSlot offsets a slot, taking
 * currentSlot -1 and maxPlayer 4 by default.
 */
using Assets.Game.Scripts.IngameService.Models.VOs;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Assets.Game.Scripts.IngameService.Models.Interfaces
{
    internal interface IIngameModel
    {
        int LastCanak { get; set; }
        bool IsGameViewAdded { get; set; }
        bool AmISpectator { get; }
        bool AmIOwner { get; }
        int Slot { get; set; }
        int PartnerSlot { get; }
        int SlotFixed { get; }
        bool OpenGameStartingView { get; set; }
        bool WaitForPotAnimation { get; set; }
        ISFSObject GameFinishedData { get; set; }
        int PreviousSlot { get; }
        IngamePlayerPosition PreviousPosition { get; }
        int ActiveSlot { get; set; }
        IngamePlayerPosition ActivePosition { get; set; }
        float MaxPlayTimeSecs { get; set; }
        void Reset();
        void ClearPlayerIndicators();
        void RegisterPlayerIndicator(IngamePlayerPosition position, RectTransform transform);
        RectTransform GetPlayerIndicator(IngamePlayerPosition position);
        RectTransform GetPlayerIndicator(int slot);
        IngamePlayerPosition GetPosition(int slot, int maxPlayers = -1);
        int GetSlot(IngamePlayerPosition position, int maxPlayers = -1);
        int CalculateSlot(int add, int currentSlot = -1, int maxPlayer = 4);
    }
}
