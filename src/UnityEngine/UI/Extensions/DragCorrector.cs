/*
 * Scales the EventSystem drag threshold with screen density at start, so a drag needs about the
 * same physical distance on any screen.
 */
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof(UnityEngine.EventSystems.EventSystem))]
	[AddComponentMenu("UI/Extensions/DragCorrector")]
	public class DragCorrector : MonoBehaviour {

		public int dragTH;
		public int baseTH = 6;
		public int basePPI = 210;

		void Start () 
		{
			// Integer math, e.g. 6 * 420 / 210 gives a 12 pixel threshold.
			dragTH = (baseTH * (int)Screen.dpi) / basePPI;
			
			UnityEngine.EventSystems.EventSystem esys = GetComponent<UnityEngine.EventSystems.EventSystem>();
			
			if (esys) {
				esys.pixelDragThreshold =dragTH;
			}
		}
	}
}
