/*
 * Opens a platform-specific URL with Application.OpenURL, taking the iOS field on iPhone players
 * and the Android field on every other platform.
 */
using UnityEngine;

namespace TelvaBex
{
	public class OpenURL : MonoBehaviour {

		[SerializeField]
		private string urlNameForIOS = string.Empty;

		[SerializeField]
		private string urlNameForAndroid = string.Empty;

        /// <summary>
        /// Public setters let other scripts change the target at runtime.
        /// </summary>
        public string URLNameForIOS
        {
            get
            {
                return urlNameForIOS;
            }
            set
            {
                urlNameForIOS = value;
            }
        }

        public string URLNameForAndroid
        {
            get
            {
                return urlNameForAndroid;
            }
            set
            {
                urlNameForAndroid = value;
            }
        }


        /// <summary>
        /// 実行
        /// </summary>
        public void Run(){
			string url = string.Empty;

			// Only IPhonePlayer matches here, so the editor and desktop players also fall through
			// to the Android field.
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				url = urlNameForIOS;
			}
			// Elsewhere an empty Android name leaves url as the empty string.
			else if(urlNameForAndroid.Length > 0 ){
				url = urlNameForAndroid;
			}
			Application.OpenURL(url);
		}
	}
}
