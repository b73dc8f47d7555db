using UnityEngine;

using GlobalManagers;
using Utilities;

namespace Game
{
    /// <summary>
    /// The finish of a level: reaching its height during a run completes the level and ends the
    /// run.
    /// </summary>
    public class LevelEndManager : MonoBehaviour
    {
        #region MonoBehaviour callbacks

        private void Update()
        {
            if (GameManager.instance.CurrentGameState == GameState.Game && CarController.instance.transform.position.y >= transform.position.y)
            {
                LevelManager.instance.IsLevelComplete = true;
                GameManager.instance.CurrentGameState = GameState.GameOver;
            }
        }

        #endregion

        public void SetPosition(float height)
        {
            transform.position = new Vector3(transform.position.x, height, transform.position.z);
        }
    }
}
