/*
 * Serializable holder for a test-mode flag and app ID and key strings.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace AppStoresSupport {
	[Serializable]
	public class AppStoreSetting {
		public bool IsTestMode;
		public string AppID = string.Empty;
		public string AppKey = string.Empty;
		
	}
}
