/*
 * Describes a room for list display and sorting. The string constants hold field key names, and
 * CompareTo puts rooms named seriSalon ahead of all others, ordering the rest by user count,
 * largest first.
 */
namespace Assets.Game.Scripts.SmartFoxService.Services.VOs
{
    class RoomVO : System.IComparable<RoomVO>
    {

        public string Name;
        public int Index;
        public int MinEntry;
        public string Title;
        public string BetRange;
        public int UserCount;
        public const string NAME_SERI_SALON = "seriSalon";

        public const string TITLE = "title";
        public const string MIN_ENTRY = "min_entery";
        public const string BET_RANGE = "bet_range";
        public const string USER_COUNT = "userCount";
        public const string INDEX_NO = "indexNo";

        public RoomVO()
        {

        }

        public override string ToString()
        {
            return "{Name:" + Name + ", Index:" + Index + ", UserCount:" + UserCount + ", Title:" + Title + "}";
        }

        /// <summary>
        /// Two "seriSalon" rooms compare as equal.
        /// </summary>
        public int CompareTo(RoomVO other)
        {
            if (Name == NAME_SERI_SALON)
            {
                return other.Name == NAME_SERI_SALON ? 0 : -1;
            }

            if (other.Name == NAME_SERI_SALON)
            {
                return 1;
            }

            // Reversed operands give descending order. For example, this room with 5 users against
            // one with 12 returns 12.CompareTo(5), which is 1, so this room sorts after it.
            return other.UserCount.CompareTo(UserCount);
        }
    }
}
