using UnityEngine;

/// <summary>
/// Called when the device or the app are changed orientation
/// </summary>
public delegate void OnOrientationChanged();

/// <summary>
/// Called each time the app resume (for ex. gaining focus after a pause, or after notifications etc.)
/// </summary>
public delegate void OnResumeAfterPause();
