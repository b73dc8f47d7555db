using GlobalManagers;
using UnityEngine;

namespace Game.Tutorial
{
    /// <summary>
    /// The steering hint. Its object is active when the scene is built so that Awake sets
    /// instance; it then hides itself until UIManager shows it, and hides again once the player
    /// steers.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        public static TutorialManager instance;

        private void Awake()
        {
            instance = this;

            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (InputManager.instance.GetHorizontalAxisValue() != 0)
                gameObject.SetActive(false);
        }
    }
}
