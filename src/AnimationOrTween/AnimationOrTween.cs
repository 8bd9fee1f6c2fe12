/// <summary>
/// These control how a tween animation will be played when you press a collider.
/// </summary>

namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,	// Unity's version of 'OnMouseUpAsButton'
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	public enum Direction
	{
		/// <summary>
		/// These values act as signs: -1 plays backward, 1 forward, and 0 toggles.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	public enum DisableCondition
	{
		/// <summary>
		/// These values match Direction, naming the direction after which the target is disabled.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
