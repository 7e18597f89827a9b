namespace AnimationOrTween
{
	/// <summary>
	/// Common mouse events handled by animations.
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// The trailing comments name the component that raises each event. The True and False
		/// variants split one event by its state.
		/// </summary>
		OnClick,			// UIButton / UIImageButton / BoxCollider
		OnHover,			// BoxCollider
		OnPress,			// BoxCollider
		OnHoverTrue,		// BoxCollider
		OnHoverFalse,		// BoxCollider
		OnPressTrue,		// BoxCollider
		OnPressFalse,		// BoxCollider
		OnActivate,			// UICheckbox
		OnActivateTrue,		// UICheckbox
		OnActivateFalse,	// UICheckbox
		OnDoubleClick,		// UIButton / UIImageButton / BoxCollider
		OnSelect,			// UIButton / UIImageButton / BoxCollider
		OnSelectTrue,		// UIButton / UIImageButton / BoxCollider
		OnSelectFalse,		// UIButton / UIImageButton / BoxCollider
	}
}
