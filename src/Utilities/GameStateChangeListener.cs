/*
 * Base for components that react to game-state changes. Awake subscribes the virtual handler to
 * GameManager's event, and subclasses override it.
 */
using UnityEngine;
using GlobalManagers;

namespace Utilities
{
    public class GameStateChangeListener : MonoBehaviour
    {
        protected void Awake()
        {
            // GameManager.instance must already be assigned when this Awake runs.
            GameManager.instance.onGameStateChange += OnGameStateChange;
        }

        protected virtual void OnGameStateChange(GameState gameState)
        { }
    }
}
