using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Small builders for the scene and the prefabs, in place of the editor.</summary>
public static class Build
{
	static readonly Sprite blank = new Sprite("blank");

	public static GameObject Child(string name, Transform parent, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	public static RectTransform Panel(string name, Transform parent, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return (RectTransform)go.transform;
	}

	public static Text Text(string name, Transform parent, string text)
	{
		Text t = Panel(name, parent).gameObject.AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		Image image = Panel(name, parent).gameObject.AddComponent<Image>();
		image.sprite = blank;
		return image;
	}

	/// <summary>A button whose onClick runs what the scene wires to it.</summary>
	public static Button Button(string name, Transform parent, UnityAction onClick = null)
	{
		Image image = Image(name, parent);
		Button button = image.gameObject.AddComponent<Button>();
		button.image = image;
		if (onClick != null)
		{
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	/// <summary>A control button: an EventTrigger that MenuHandler fills for the fighters.</summary>
	public static Button Control(string name, Transform parent)
	{
		Button button = Button(name, parent);
		button.gameObject.AddComponent<EventTrigger>();
		return button;
	}

	public static T Pulse<T>(T component) where T : Component
	{
		component.gameObject.AddComponent<PulseBehaviour>().easing = PingPong();
		return component;
	}

	/// <summary>A sprite animation of blank frames on the object itself.</summary>
	public static BasicAnimation Animation(GameObject go, int frames)
	{
		if (go.GetComponent<SpriteRenderer>() == null)
		{
			go.AddComponent<SpriteRenderer>();
		}
		BasicAnimation animation = go.AddComponent<BasicAnimation>();
		animation.spriteObj = go;
		animation.sprites = Frames(frames);
		return animation;
	}

	public static Sprite[] Frames(int count)
	{
		Sprite[] frames = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			// Each frame is its own blank placeholder, as a sprite sheet's frames are separate sprites.
			frames[i] = new Sprite("frame " + i);
		}
		return frames;
	}

	/// <summary>0 to 1 and back each second, for the pulsing and easing curves.</summary>
	public static AnimationCurve PingPong()
	{
		return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) { preWrapMode = WrapMode.PingPong, postWrapMode = WrapMode.PingPong };
	}

	public static AnimationCurve Constant(float value)
	{
		return new AnimationCurve(new Keyframe(0f, value), new Keyframe(1f, value));
	}

	/// <summary>Sets a [SerializeField] private field, as the inspector would.</summary>
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
