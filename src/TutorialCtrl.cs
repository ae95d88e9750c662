/*
 * Loads the MainMenu scene when OnClickOkay is invoked, ending the tutorial.
 */
using UnityEngine;

public class TutorialCtrl : MonoBehaviour {

	public void OnClickOkay() {

		Application.LoadLevel("MainMenu");
	}
}
