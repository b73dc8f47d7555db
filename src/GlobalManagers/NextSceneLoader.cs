/*
 * Waits one frame after the scene starts, then loads the scene named in nextSceneName.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GlobalManagers
{
    public class NextSceneLoader : MonoBehaviour
    {
        [SerializeField] private string nextSceneName;

        private IEnumerator Start()
        {
            yield return null;

            SceneManager.LoadScene(nextSceneName);
        }
    }
}
