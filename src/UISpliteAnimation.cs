using UnityEngine;

/// <summary>
/// Plays a sprite animation by switching the sprite to prefix + frame number + suffix at a fixed
/// rate. A play that does not loop hides the object after its last frame.
/// </summary>
public class UISpliteAnimation : MonoBehaviour
{
	public UISprite sprite;

	private string namePrefix = string.Empty;
	private string nameSuffix = string.Empty;
	private int frameCount;
	private float frameTime;
	private bool loop;
	private int frame;
	private float timer;
	private bool playing;

	public void play(string prefix, string suffix, int frames, int framesPerSecond, bool looping)
	{
		if (sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}
		namePrefix = prefix;
		nameSuffix = suffix;
		frameCount = Mathf.Max(1, frames);
		frameTime = 1f / Mathf.Max(1, framesPerSecond);
		loop = looping;
		frame = 0;
		timer = 0f;
		playing = true;
		ShowFrame();
	}

	void Update()
	{
		if (!playing)
		{
			return;
		}
		timer += Time.deltaTime;
		while (playing && timer >= frameTime)
		{
			timer -= frameTime;
			frame++;
			if (frame >= frameCount)
			{
				if (loop)
				{
					frame = 0;
				}
				else
				{
					playing = false;
					gameObject.SetActive(false);
					return;
				}
			}
			ShowFrame();
		}
	}

	void ShowFrame()
	{
		if (sprite != null)
		{
			sprite.spriteName = namePrefix + frame + nameSuffix;
		}
	}
}
