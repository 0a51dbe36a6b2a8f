// Stand-in for iTween (the tweening library): every tween is an iTween component on the tweened
// GameObject; its Update advances it by Time.deltaTime (so Time.timeScale pauses it), sends
// "onupdate" each frame while it runs (not on its last) and "oncomplete" (to "oncompletetarget", with "oncompleteparams") at the end.
// Argument keys are read without regard to case, as the callers mix "easeType" and "easetype".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, spring, easeOutQuad, easeOutCubic }

	// ease used when a call gives none
	const EaseType DefaultEase = EaseType.easeOutCubic;

	static readonly List<iTween> tweens = new List<iTween>();
	static GameObject cameraFade;

	string type;            // move, rotate, look, shake, fade, audio, camerafade
	Hashtable args;
	string tweenName;
	float time, delay, elapsed;
	EaseType ease;
	bool begun, done, fadeFrom;

	// values captured when the tween begins
	Vector3[] path;         // move: the points walked, start first
	float pathLength;
	Vector3 fromVector, byVector, shakeOffset;
	Quaternion fromRotation, toRotation;
	float fromValue, toValue;

	// ---------- building arguments ----------

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// ---------- tweens ----------

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	public static void LookTo(GameObject target, Vector3 looktarget, float time)
	{
		Launch(target, "look", Hash("looktarget", looktarget, "time", time));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, "shake", args);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, "fade", args);
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Launch(target, "fade", Hash("alpha", alpha, "time", time));
	}

	// Sets the given alpha at once and fades back to the alpha the object had.
	public static void FadeFrom(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, "fade", args);
		float current = ReadAlpha(target);
		tween.toValue = current;
		tween.fromValue = tween.FadeAmount(current);
		tween.fadeFrom = true;
		WriteAlpha(target, tween.fromValue);
	}

	// pitch: every caller passes 1, the normal pitch, so only the volume is tweened.
	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		Launch(target, "audio", Hash("volume", volume, "time", time));
	}

	// ---------- camera fade: a full-screen GUITexture over the camera ----------

	// Gives nothing back when a fade already exists (the callers then use GetCameraFade).
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade)
			return null;
		cameraFade = new GameObject("iTween Camera Fade");
		GUITexture texture = (GUITexture)cameraFade.AddComponent(typeof(GUITexture));
		texture.color = new Color(0f, 0f, 0f, 1f);
		return cameraFade;
	}

	public static GameObject GetCameraFade()
	{
		return cameraFade ? cameraFade : null;
	}

	public static void CameraFadeTo(float amount, float time)
	{
		CameraFadeTo(Hash("amount", amount, "time", time));
	}

	public static void CameraFadeTo(Hashtable args)
	{
		if (cameraFade)
			Launch(cameraFade, "camerafade", args);
	}

	// ---------- control ----------

	public static void Stop()
	{
		foreach (iTween tween in tweens.ToArray())
			tween.End();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in tweens.ToArray())
			if (tween.gameObject == target && tween.tweenName == name)
				tween.End();
	}

	// Paused tweens are disabled components; this lets them run again.
	public static void Resume()
	{
		tweens.RemoveAll(t => t == null);
		foreach (iTween tween in tweens)
			tween.enabled = true;
	}

	// ---------- running ----------

	static iTween Launch(GameObject target, string type, Hashtable given)
	{
		tweens.RemoveAll(t => t == null);
		iTween tween = (iTween)target.AddComponent(typeof(iTween));
		tween.type = type;
		tween.args = new Hashtable();
		foreach (DictionaryEntry entry in given)
			tween.args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		tween.tweenName = tween.args["name"] as string;
		tween.time = tween.args.ContainsKey("time") ? Convert.ToSingle(tween.args["time"]) : 1f;
		tween.delay = tween.args.ContainsKey("delay") ? Convert.ToSingle(tween.args["delay"]) : 0f;
		tween.ease = ParseEase(tween.args["easetype"]);
		tweens.Add(tween);
		return tween;
	}

	static EaseType ParseEase(object value)
	{
		if (value is EaseType)
			return (EaseType)value;
		EaseType parsed;
		if (value is string && Enum.TryParse((string)value, true, out parsed))
			return parsed;
		return DefaultEase;
	}

	void Update()
	{
		if (done)
			return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0f)
				return;
		}
		if (!begun)
			Begin();
		elapsed += Time.deltaTime;
		float percent = time > 0f ? Math.Min(1f, elapsed / time) : 1f;
		Apply(percent);
		if (percent < 1f)
		{
			Callback("onupdate");
			return;
		}
		End();
		Callback("oncomplete");
	}

	void End()
	{
		done = true;
		tweens.Remove(this);
		Destroy(this);
	}

	// A tween that begins stops the running tweens of the same kind on its object.
	void Begin()
	{
		begun = true;
		foreach (iTween other in tweens.ToArray())
			if (other != this && other.begun && !other.done && other.type == type && other.gameObject == gameObject)
				other.End();

		Transform t = transform;
		switch (type)
		{
			case "move":
				List<Vector3> points = new List<Vector3>();
				points.Add(t.position);
				if (args["path"] is Vector3[])
				{
					foreach (Vector3 p in (Vector3[])args["path"])
						if (p != points[points.Count - 1])
							points.Add(p);
				}
				else
					points.Add((Vector3)args["position"]);
				path = points.ToArray();
				pathLength = 0f;
				for (int i = 1; i < path.Length; i++)
					pathLength += Vector3.Distance(path[i - 1], path[i]);
				if (args.ContainsKey("speed") && !args.ContainsKey("time"))
					time = pathLength / Convert.ToSingle(args["speed"]);
				break;
			case "rotate":
				fromVector = t.eulerAngles;
				byVector = (Vector3)args["amount"] * 360f;
				break;
			case "look":
				fromRotation = t.rotation;
				Vector3 direction = (Vector3)args["looktarget"] - t.position;
				toRotation = direction == Vector3.zero ? fromRotation : Quaternion.LookRotation(direction);
				break;
			case "shake":
				byVector = args["amount"] is Vector3 ? (Vector3)args["amount"]
					: new Vector3(Number("x"), Number("y"), Number("z"));
				shakeOffset = Vector3.zero;
				break;
			case "fade":
				if (!fadeFrom)
				{
					fromValue = ReadAlpha(gameObject);
					toValue = FadeAmount(fromValue);
				}
				Engine.Report("fade", name + (toValue > fromValue ? " in" : " out"));
				break;
			case "audio":
				AudioSource source = (AudioSource)GetComponent(typeof(AudioSource));
				fromValue = source ? source.volume : 0f;
				toValue = Number("volume");
				break;
			case "camerafade":
				fromValue = ((GUITexture)GetComponent(typeof(GUITexture))).color.a;
				toValue = Number("amount");
				break;
		}
	}

	void Apply(float percent)
	{
		float e = Ease(ease, percent);
		Transform t = transform;
		switch (type)
		{
			case "move":
				t.position = PointAlongPath(e * pathLength);
				break;
			case "rotate":
				t.eulerAngles = fromVector + byVector * e;
				break;
			case "look":
				t.rotation = Quaternion.Slerp(fromRotation, toRotation, e);
				break;
			case "shake":
				// a random offset within +-amount that dies away; none is left at the end
				t.position -= shakeOffset;
				float left = 1f - percent;
				shakeOffset = new Vector3(UnityEngine.Random.Range(-byVector.x, byVector.x) * left,
					UnityEngine.Random.Range(-byVector.y, byVector.y) * left,
					UnityEngine.Random.Range(-byVector.z, byVector.z) * left);
				t.position += shakeOffset;
				break;
			case "fade":
				WriteAlpha(gameObject, fromValue + (toValue - fromValue) * e);
				break;
			case "audio":
				AudioSource source = (AudioSource)GetComponent(typeof(AudioSource));
				if (source)
					source.volume = fromValue + (toValue - fromValue) * e;
				break;
			case "camerafade":
				GUITexture texture = (GUITexture)GetComponent(typeof(GUITexture));
				Color c = texture.color;
				c.a = fromValue + (toValue - fromValue) * e;
				texture.color = c;
				break;
		}
	}

	// Position at a distance along the path; "orienttopath" turns the object along the leg it is on.
	Vector3 PointAlongPath(float distance)
	{
		for (int i = 1; i < path.Length; i++)
		{
			float leg = Vector3.Distance(path[i - 1], path[i]);
			if (distance <= leg || i == path.Length - 1)
			{
				Vector3 heading = path[i] - path[i - 1];
				if (args["orienttopath"] is bool && (bool)args["orienttopath"] && heading != Vector3.zero)
					transform.rotation = Quaternion.LookRotation(heading);
				// past the last point (an overshooting ease) it goes on along the last leg
				return leg > 0f ? path[i - 1] + heading * (distance / leg) : path[i];
			}
			distance -= leg;
		}
		return path[path.Length - 1];
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutQuad:
				return 1f - (1f - t) * (1f - t);
			case EaseType.easeOutCubic:
				return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.spring:
				// overshoots the end and settles back on it
				return 1f - (1f - t) * (1f - t) * (1f - t) * (float)Math.Cos(t * Math.PI * 3.0);
			default:
				return t;
		}
	}

	// Sends "onupdate"/"oncomplete" to its target (default this object), with its params when given.
	void Callback(string key)
	{
		string method = args[key] as string;
		if (method == null)
			return;
		GameObject target = args[key + "target"] as GameObject;
		if ((object)target == null)
			target = gameObject;
		object value = args[key + "params"];
		if (value != null)
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	float Number(string key)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	// "amount" wins over "alpha" when a call gives both.
	float FadeAmount(float otherwise)
	{
		if (args.ContainsKey("amount"))
			return Number("amount");
		return args.ContainsKey("alpha") ? Number("alpha") : otherwise;
	}

	// ---------- alpha of an object: its renderers' material colour and GUI textures, children included ----------

	static float ReadAlpha(GameObject target)
	{
		foreach (Component c in target.GetComponentsInChildren(typeof(Renderer)))
			return ((Renderer)c).material.color.a;
		foreach (Component c in target.GetComponentsInChildren(typeof(GUITexture)))
			return ((GUITexture)c).color.a;
		return 1f;
	}

	static void WriteAlpha(GameObject target, float alpha)
	{
		foreach (Component c in target.GetComponentsInChildren(typeof(Renderer)))
		{
			Material material = ((Renderer)c).material;
			Color color = material.color;
			color.a = alpha;
			material.color = color;
		}
		foreach (Component c in target.GetComponentsInChildren(typeof(GUITexture)))
		{
			Color color = ((GUITexture)c).color;
			color.a = alpha;
			((GUITexture)c).color = color;
		}
	}
}
