namespace LegendaryKart
{
    public enum GameState
    {
        Ready,
        Playing,
        Pause,
        GameOver
    }
}
