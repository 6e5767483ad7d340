/*
 * Holds the game state in a static field and broadcasts changes through static delegate events.
 * ChangeState stores the new state and raises its event; Update raises PlayingEvent every frame
 * while the state is Playing, which acts as the per-frame tick for listeners. Any state other than
 * Ready, Pause or GameOver becomes Playing without raising an event.
 */
using UnityEngine;

namespace LegendaryKart
{
    public class GameManager : MonoBehaviour
    {
        public delegate void StateEvent();
        public static StateEvent ReadyEvent;
        public static StateEvent PlayingEvent;
        public static StateEvent PauseEvent;
        public static StateEvent GameOverEvent;

        private static GameState gameState;
        public static GameState GameState { get { return gameState; } }

        private void Start()
        {
            Application.targetFrameRate = 60;
        }

        private void Update()
        {
            // Listeners get no arguments, so they read Time.deltaTime themselves.
            if (gameState == GameState.Playing)
            {
                if (PlayingEvent != null)
                    PlayingEvent();
            }
        }

        public static void ChangeState(GameState state)
        {
            switch (state)
            {
                case GameState.Ready:
                    gameState = GameState.Ready;
                    if (ReadyEvent != null)
                        ReadyEvent();
                    break;
                case GameState.Pause:
                    gameState = GameState.Pause;
                    if (PauseEvent != null)
                        PauseEvent();
                    break;
                case GameState.GameOver:
                    gameState = GameState.GameOver;
                    if (GameOverEvent != null)
                        GameOverEvent();
                    break;
                default:
                    gameState = GameState.Playing;
                    break;
            }
        }
    }
}
