// Stand-in for the sprite UI toolkit: keeps its sprites, runs their fades and hands them touches; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIToolkit : MonoBehaviour {
	public readonly List<UISprite> sprites = new List<UISprite>();
	internal readonly List<UIAnimation> animations = new List<UIAnimation>();

	void Update() {
		foreach (UIAnimation animation in animations.ToList()) animation.step(Time.deltaTime);
		foreach (Touch touch in Input.touches) {
			float x = touch.position.x, y = Screen.height - touch.position.y;
			foreach (UISprite sprite in sprites.Where(s => !s.disabled).ToList()) {
				UIEdgeOffsets o = sprite.highlightedTouchOffsets;
				bool inside = x >= sprite.left - o.left && x <= sprite.left + sprite.width + o.right && y >= sprite.top - o.top && y <= sprite.top + sprite.height + o.bottom;
				sprite.touched(touch, inside, (x - sprite.left) / sprite.width);
			}
		}
	}
}

public class UISprite {
	public Vector3 scale = new Vector3(1, 1, 1);
	public bool disabled;
	public float alpha = 1;
	public UIEdgeOffsets highlightedTouchOffsets = new UIEdgeOffsets(0);
	public virtual string image { get; protected set; }
	internal UIToolkit toolkit;
	public float left, top;
	/// <summary>
	/// Size here is a fixed 128 by 64 times scale, whereas UIToolkit takes a sprite's size from its
	/// frame in the texture atlas.
	/// </summary>
	public float width => 128 * scale.x;
	public float height => 64 * scale.y;

	protected void add(UIToolkit toolkit, string image) {
		this.toolkit = toolkit;
		this.image = image;
		toolkit.sprites.Add(this);
	}

	public void destroy() => toolkit.sprites.Remove(this);

	internal virtual void touched(Touch touch, bool inside, float across) {}

	public void positionFromTop(float a, float b) => place((Screen.width - width) / 2 + b * Screen.width, a * Screen.height);
	public void positionFromTopLeft(float a, float b) => place(b * Screen.width, a * Screen.height);
	public void positionFromTopRight(float a, float b) => place(Screen.width * (1 - b) - width, a * Screen.height);
	public void positionFromBottomLeft(float a, float b) => place(b * Screen.width, Screen.height * (1 - a) - height);
	public void positionFromBottomRight(float a, float b) => place(Screen.width * (1 - b) - width, Screen.height * (1 - a) - height);
	void place(float left, float top) {
		this.left = left;
		this.top = top;
	}

	public UIAnimation alphaTo(float duration, float to, Func<float, float> ease) => alphaFromTo(duration, alpha, to, ease);
	public UIAnimation alphaFromTo(float duration, float from, float to, Func<float, float> ease) {
		UIAnimation animation = new UIAnimation { sprite = this, duration = duration, from = from, to = to, ease = ease };
		toolkit.animations.Add(animation);
		animation.step(0);
		return animation;
	}
}

public class UIButton : UISprite {
	public event Action<UIButton> onTouchUpInside;
	readonly HashSet<int> fingers = new HashSet<int>();

	/// <summary>
	/// The highlighted image, xPos and yPos are ignored here; in UIToolkit the button starts at
	/// that position and shows the highlighted image while held.
	/// </summary>
	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos) {
		UIButton button = new UIButton();
		button.add(manager, filename);
		return button;
	}

	internal override void touched(Touch touch, bool inside, float across) {
		if (touch.phase == TouchPhase.Began && inside) fingers.Add(touch.fingerId);
		else if (touch.phase == TouchPhase.Ended && fingers.Remove(touch.fingerId) && inside) press();
	}

	protected virtual void press() => onTouchUpInside?.Invoke(this);
}

public class UIStateButton : UIButton {
	string[] images;
	int state;
	public override string image => images[state];

	public static UIStateButton create(UIToolkit manager, string[] filenames, string[] highlightedFilenames, int xPos, int yPos) {
		UIStateButton button = new UIStateButton { images = filenames };
		button.add(manager, filenames[0]);
		return button;
	}

	protected override void press() {
		state = (state + 1) % images.Length;
		base.press();
	}
}

public enum UISliderLayout { Horizontal, Vertical }

public class UISlider : UISprite {
	public float value;
	public event Action<UISlider, float> onChange;

	/// <summary>
	/// Only the track is kept and the layout is ignored, so value always follows the horizontal
	/// position; UIToolkit also draws a knob and supports vertical sliders.
	/// </summary>
	public static UISlider create(UIToolkit manager, string knobFilename, string trackFilename, int xPos, int yPos, UISliderLayout layout, int depth, bool knobInFront) {
		UISlider slider = new UISlider();
		slider.add(manager, trackFilename);
		return slider;
	}

	internal override void touched(Touch touch, bool inside, float across) {
		if (inside && (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)) {
			value = Mathf.Clamp(across, 0, 1);
			onChange?.Invoke(this, value);
		}
	}
}

public class UIEdgeOffsets {
	public int top, left, bottom, right;
	public UIEdgeOffsets(int offset) : this(offset, offset, offset, offset) {}
	public UIEdgeOffsets(int top, int left, int bottom, int right) {
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

public class UIAnimation {
	internal UISprite sprite;
	internal float duration, from, to, elapsed;
	internal Func<float, float> ease;
	bool done;

	internal void step(float deltaTime) {
		elapsed += deltaTime;
		float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
		if (t > 0.9999f) t = 1;
		sprite.alpha = from + (to - from) * ease(t);
		done = t == 1;
		if (done) sprite.toolkit.animations.Remove(this);
	}

	public IEnumerator chain() {
		while (!done) yield return null;
	}
}

public class UITextInstance {}

public static class Easing {
	public static class Linear {
		public static float easeIn(float t) => t;
		public static float easeOut(float t) => t;
	}
}
