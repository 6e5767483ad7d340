namespace LegendaryKart
{
    public enum FollowMode
    {
        Default,
        Follow_View,
        Follow_Fixed
    }
}
