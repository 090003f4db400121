// Stand-in for the TestFlight SDK's Unity class: the resource helper that the run's combo counter calls.
namespace TestFlight
{
	public partial class TestFlightUnity
	{
		public static class CTResourceLoader
		{
			/// <summary>Sets the sprite named "atlas:sprite" (or just "sprite") on the widget, pixel-perfect if asked.</summary>
			public static void SetSpriteName(UISprite sprite, string name, bool makePixelPerfect)
			{
				int colon = name.IndexOf(':');
				sprite.spriteName = colon >= 0 ? name.Substring(colon + 1) : name;
				if (makePixelPerfect)
					sprite.MakePixelPerfect();
			}
		}
	}
}
