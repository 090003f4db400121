/// <summary>
/// The tag values of each animation state slot, as AnimationStateController sets them.
/// </summary>
public static class AnimState
{
	/// <summary>
	/// Direction tags; Default is a single space, not an empty string, as in every group below.
	/// </summary>
	public static class Direction
	{
		public const string Default = " ";
		public const string Forward = "forward";
		public const string Back = "back";
		public const string Left = "left";
		public const string Right = "right";
	}

	/// <summary>
	/// Idle here equals Action.Idle as a string, so a bare tag value does not tell the two slots
	/// apart.
	/// </summary>
	public static class Moving
	{
		public const string Default = " ";
		public const string Idle = "idle";
		public const string Walk = "walk";
		public const string Run = "run";
		public const string Strafe = "strafe";
		public const string Fall = "fall";
		public const string Land = "land";
		public const string Die = "die";
	}

	/// <summary>
	/// Holds stand and standing, crouch and crouching, as four distinct tags.
	/// </summary>
	public static class Posture
	{
		public const string Default = " ";
		public const string Stand = "stand";
		public const string Standing = "standing";
		public const string Crouch = "crouch";
		public const string Crouching = "crouching";
	}

	public static class Action
	{
		public const string Default = " ";
		public const string Idle = "idle";
		public const string Shoot = "shoot";
		public const string Reload = "reload";
		public const string ShowWeapon = "showWeapon";
		public const string Lans = "lans";
	}

	/// <summary>
	/// Weapon and Kind define nothing but the single-space Default.
	/// </summary>
	public static class Weapon
	{
		public const string Default = " ";
	}

	public static class Kind
	{
		public const string Default = " ";
	}
}
