/*
 * Draws seven stacked GUI buttons, one for each feedback type index from 0 to 6, and triggers that
 * haptic type when a button is clicked.
 */
using UnityEngine;

public class iOSHapticFeedbackExample : MonoBehaviour {

	void OnGUI() {
		for(int i=0; i < 7; i++) {
			if(GUI.Button(new Rect(0, i*60f, 300, 50), "Trigger " + (iOSHapticFeedback.iOSFeedbackType)i))
				iOSHapticFeedback.Instance.Trigger((iOSHapticFeedback.iOSFeedbackType)i);
		}
	}

}
