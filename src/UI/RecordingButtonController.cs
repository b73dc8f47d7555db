/*
 * Drives a screen-recording button through ReplayKitManager's static API. While recording, Update
 * cycles the icon colour through a gradient every cicleTime seconds; otherwise it restores
 * defaultColor and resets the timer. A click toggles recording. Stopping starts a coroutine that
 * waits until a recording is available and then opens the preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GlobalManagers;

namespace UI
{
    public class RecordingButtonController : MonoBehaviour
    {
        [SerializeField]
        Color defaultColor;
        [SerializeField]
        Gradient recordingColorGradient;
        [SerializeField]
        Image iconImage;
        [SerializeField]
        float cicleTime;

        Color color;

        float currentTime;

        void Update()
        {
            if (ReplayKitManager.IsRecording)
            {
                // Subtracting instead of zeroing keeps the leftover time. With cicleTime 2 and
                // currentTime 2.1, the next cycle starts at 0.1.
                if (currentTime > cicleTime)
                {
                    currentTime -= cicleTime;
                }

                float gradientTime = currentTime / cicleTime;

                color = recordingColorGradient.Evaluate(gradientTime);
                iconImage.color = color;

                currentTime += Time.deltaTime;
            }
            else
            {
                iconImage.color = defaultColor;
                currentTime = 0.0f;
            }
        }

        public void OnRecordingButtonClick()
        {
            if(ReplayKitManager.IsRecording)
            {
                ReplayKitManager.StopRecording();
                // Started and stopped by name, because StopCoroutine with a string stops only
                // coroutines started with the string overload. Starting a new recording cancels a
                // pending preview.
                StartCoroutine("PreviewRecordingCoroutine");
            }
            else
            {
                StopCoroutine("PreviewRecordingCoroutine");           
                ReplayKitManager.StartRecording();
            }
        }

        IEnumerator PreviewRecordingCoroutine()
        {
            // Checks once per frame until ReplayKitManager reports a finished recording.
            while(!ReplayKitManager.IsRecordingAvailable)
            {
                yield return null;
            }

            ReplayKitManager.Preview();
        }
    }
}
