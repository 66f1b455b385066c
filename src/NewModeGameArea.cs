/*
 * Empty MonoBehaviour: Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewModeGameArea : MonoBehaviour {
    void Start () {
	}

	void Update () {
		
	}
}
