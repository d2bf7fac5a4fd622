/*
 * Holds basic profile values behind IBasicProfileInfo, with private setters so they change only
 * through Set.
 */
using Assets.Game.Scripts.SmartFoxService.Services.Helpers;
using Assets.Game.Scripts.SmartFoxService.Services.VOs.Interfaces;
using Sfs2X.Entities;

namespace Assets.Game.Scripts.SmartFoxService.Services.VOs
{
    class BasicProfileVO : IBasicProfileInfo
    {

        public string Id { get; private set; }
        public string ScreenName { get; private set; }
        public string Gender { get; private set; }
        public string Photo { get; private set; }
        public int Points { get; private set; }

        public BasicProfileVO()
        {
        }

        /// <summary>
        /// Overwrites all five fields at once and returns this for chaining; omitted arguments
        /// reset fields to empty or 0 rather than keeping old values.
        /// </summary>
        public BasicProfileVO Set(
            string screenName,
            string id = "",
            string gender = "",
            string photo = "",
            int points = 0
        )
        {
            Id = id;
            ScreenName = screenName;
            Gender = gender;
            Photo = photo;
            Points = points;
            return this;
        }
    }
}
