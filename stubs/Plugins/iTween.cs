// Stand-in for the iTween tweening library: a small working replacement. Each tween is a component
// on its object, run by the frame loop. It reads its start value when its delay ends and then stops
// the older running tweens of the same kind on that object; at the end it sends oncomplete.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeInCubic,
		easeOutCubic,
		easeOutCirc,
		easeInOutQuad,
		easeOutExpo,
		linear
	}

	static int launched;

	[System.NonSerialized] string kind;
	[System.NonSerialized] Hashtable args;
	[System.NonSerialized] int order;
	[System.NonSerialized] float delay, duration, elapsed;
	[System.NonSerialized] bool running, stopped, local;
	[System.NonSerialized] EaseType ease = EaseType.easeOutExpo;
	[System.NonSerialized] Vector3 fromVector;
	[System.NonSerialized] Vector3[] path;
	[System.NonSerialized] Color fromColor;
	[System.NonSerialized] float fromValue, toValue;
	[System.NonSerialized] AudioSource source;

	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable table = new Hashtable();
		// An odd trailing key is dropped silently in this stub; iTween's Hash logs an error and
		// returns null instead.
		for (int i = 0; i + 1 < pairs.Length; i += 2)
		{
			table[pairs[i]] = pairs[i + 1];
		}
		return table;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, "color", args);
	}

	public static void AudioTo(GameObject target, Hashtable args)
	{
		Launch(target, "audio", args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", args);
	}

	public static void Stop(GameObject target)
	{
		StopByName(target, null);
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in Tweens(target))
		{
			if (name == null || name.Equals(tween.args["name"]))
			{
				tween.Halt();
			}
		}
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.order = launched++;
		tween.duration = Number("time", 1f, args);
		tween.delay = Number("delay", 0f, args);
		if (args.Contains("easetype"))
		{
			tween.ease = (EaseType)args["easetype"];
		}
	}

	static float Number(string key, float fallback, Hashtable args)
	{
		return args.Contains(key) ? System.Convert.ToSingle(args[key]) : fallback;
	}

	void Halt()
	{
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0f)
			{
				return;
			}
			Begin();
		}
		elapsed += Time.deltaTime;
		float progress = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		Apply(Ease(progress));
		if (progress >= 1f)
		{
			Halt();
			if (args.Contains("oncomplete"))
			{
				GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
				target.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
			}
		}
	}

	void Begin()
	{
		running = true;
		local = args.Contains("islocal") && (bool)args["islocal"];
		if (kind == "scale")
		{
			fromVector = transform.localScale;
		}
		else if (kind == "move")
		{
			fromVector = local ? transform.localPosition : transform.position;
			path = args.Contains("path") ? (Vector3[])args["path"] : new Vector3[] { fromVector, (Vector3)args["position"] };
		}
		else if (kind == "color")
		{
			fromColor = renderer == null ? Color.white : renderer.material.color;
		}
		else if (kind == "audio")
		{
			source = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
			fromValue = source.volume;
			toValue = Number("volume", 1f, args);
		}
		else
		{
			fromValue = Number("from", 0f, args);
			toValue = Number("to", 1f, args);
		}
		foreach (iTween other in Tweens(gameObject))
		{
			if (other.running && other.kind == kind && other.order < order)
			{
				other.Halt();
			}
		}
	}

	void Apply(float t)
	{
		if (kind == "scale")
		{
			transform.localScale = Vector3.Lerp(fromVector, (Vector3)args["scale"], t);
		}
		else if (kind == "move")
		{
			// Path points are joined by straight segments here, each taking an equal share of
			// progress, where iTween moves along a Catmull-Rom curve through them.
			float segment = t * (path.Length - 1);
			int i = System.Math.Min((int)segment, path.Length - 2);
			Vector3 point = Vector3.Lerp(path[i], path[i + 1], segment - i);
			if (local)
			{
				transform.localPosition = point;
			}
			else
			{
				transform.position = point;
			}
		}
		else if (kind == "color")
		{
			if (renderer != null)
			{
				renderer.material.color = Color.Lerp(fromColor, (Color)args["color"], t);
			}
		}
		else if (kind == "audio")
		{
			source.volume = fromValue + (toValue - fromValue) * t;
		}
		else
		{
			GameObject target = args.Contains("onupdatetarget") ? (GameObject)args["onupdatetarget"] : gameObject;
			target.SendMessage((string)args["onupdate"], fromValue + (toValue - fromValue) * t);
		}
	}

	float Ease(float p)
	{
		switch (ease)
		{
			case EaseType.linear:
				return p;
			case EaseType.easeInQuad:
				return p * p;
			case EaseType.easeInCubic:
				return p * p * p;
			case EaseType.easeOutCubic:
				return 1f - (1f - p) * (1f - p) * (1f - p);
			case EaseType.easeOutCirc:
				return Mathf.Sqrt(1f - (p - 1f) * (p - 1f));
			case EaseType.easeInOutQuad:
				return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			default:
				return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
		}
	}

	static iTween[] Tweens(GameObject target)
	{
		return System.Array.ConvertAll(target.components.FindAll(c => c is iTween && !c.destroyed).ToArray(), c => (iTween)c);
	}
}
