using UnityEngine;

namespace TelvaBex {
	/**
	* @class MultiTouchUtility
	* @brief Define the number of touches to be handled simultaneously
	*/
	public class MultiTouchUtility : MonoBehaviour {
		/**
		* @fn Start
		* @brief initializing
		*/
		void Start () {
			// Set in Start, so only one touch is reported from the first frame this component
			// runs.
			Input.multiTouchEnabled = false;
		}
	}
}
