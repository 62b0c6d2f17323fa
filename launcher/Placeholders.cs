using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Fills what a scene file would give a script's public fields that its builder left unset: blank
/// placeholders for art and UI (objects, transforms, stand-in components, sprites, clips; a null array
/// of them becomes a landscape/portrait pair, null entries of a given array get one each), and, as
/// Unity's serializer does, "" for strings and empty arrays and lists for the rest.
/// </summary>
public static class Placeholders
{
	public static void Fill(MonoBehaviour script)
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			object v = f.GetValue(script);
			if (t.IsArray && Blank(t.GetElementType()))
			{
				Array a = (Array)v ?? Array.CreateInstance(t.GetElementType(), 2);
				for (int i = 0; i < a.Length; i++)
					if (a.GetValue(i) == null) a.SetValue(Make(t.GetElementType(), f.Name + "[" + i + "]", script.transform), i);
				f.SetValue(script, a);
			}
			else if (v != null) continue;
			else if (Blank(t)) f.SetValue(script, Make(t, f.Name, script.transform));
			else if (t == typeof(string)) f.SetValue(script, "");
			else if (t.IsArray) f.SetValue(script, Array.CreateInstance(t.GetElementType(), 0));
			else if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType) f.SetValue(script, Activator.CreateInstance(t));
		}
	}

	// Art and UI: what the stand-in makes blank (game scripts are the builders' business).
	static bool Blank(Type t)
	{
		return t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) ||
			(typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(GameObject).Assembly);
	}

	static object Make(Type t, string name, Transform parent)
	{
		if (t == typeof(Sprite)) return new Sprite { name = name };
		if (t == typeof(AudioClip)) return new AudioClip { name = name };
		GameObject go = Host.Placeholder(name, parent);
		if (t == typeof(GameObject)) return go;
		if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
		return go.AddComponent(t);
	}
}
