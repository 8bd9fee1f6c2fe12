using UnityEngine;
using System;

/// <summary>
/// Facade for the alert dialog: both forms show GUIAlertDialog. AlertOnScreen is true while it draws.
/// </summary>
public static class AlertBoxDialog {
	public static bool AlertOnScreen;

	public static bool ShowAlertBox(string caption, string message, string button1, string button2, Action<int> resultHandler) {
		return GUIAlertDialog.ShowAlertDialog(caption, message, button1, button2, resultHandler);
	}

	public static bool ShowAlertBox(GameObject owner, string caption, string message, string button1, string button2, bool modal, Action<int> resultHandler) {
		return ShowAlertBox(caption, message, button1, button2, resultHandler);
	}
}
