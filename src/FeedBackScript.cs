/*
 * Declares an open flag, a touch keyboard and a feedback string; Awake does nothing.
 */
using UnityEngine;

public class FeedBackScript : MonoBehaviour {
	bool _isOpen;

	TouchScreenKeyboard keyboard;
	string _feedback;

	void Awake() {

	}
}
