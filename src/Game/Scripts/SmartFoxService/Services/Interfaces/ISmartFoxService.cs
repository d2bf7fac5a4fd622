/*
 * Wraps the SmartFox client and the local user Me, with settings, data and email, and offers
 * connect, login, logout, settings save, purchase reporting and request sending. Log and LogFull
 * are settable flags, and IsItMe takes a User, a name or an int id.
 */
using Assets.Game.Scripts.LoginService.Services.Enums;
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Assets.Game.Scripts.SmartFoxService.Services.Interfaces
{
    internal interface ISmartFoxService
    {
        bool Log { get; set; }
        bool LogFull { get; set; }
        SmartFox Client { get; }
        User Me { get; }
        UserSettingsHelper Settings { get; }
        ISFSObject Data { get; }
        string Email { get; set; }
        void Reset();
        void Connect();
        void Login();
        void Logout();
        void SaveSettings();
        void RequestEmail();
        bool IsItMe(User user);
        bool IsItMe(string name);
        bool IsItMe(int id);
        void PurchaseCompleted(string id, string transactionId, string receipt = null);
        /// <summary>
        /// queue defaults to SmartFoxQueueType.NONE; receipt above defaults to null.
        /// </summary>
        void Send(IRequest request, SmartFoxQueueType queue = SmartFoxQueueType.NONE);
    }
}
