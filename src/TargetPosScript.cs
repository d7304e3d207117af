/*
 * Carries one public integer, targetNum, defaulting to 0, for other components.
 */
using UnityEngine;

public class TargetPosScript : MonoBehaviour {

	public int targetNum = 0;
			
}
