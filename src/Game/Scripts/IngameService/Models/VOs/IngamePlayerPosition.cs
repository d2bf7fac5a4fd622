namespace Assets.Game.Scripts.IngameService.Models.VOs
{
    internal enum IngamePlayerPosition
    {
        /// <summary>
        /// None is 0, the enum default, so an unset position never reads as a side.
        /// </summary>
        None = 0,
        Bottom = 1,
        Left = 2,
        Top = 3,
        Right = 4,
        // Watching is None under another name: no side holds the turn.
        Watching = None,
    }
}
