// Stand-in for NGUI (outside code): UICamera, which hands touches to UI objects as OnPress/OnClick/OnDrag... messages.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// There is no touch screen here: Click and Drag play a touch on a given object, sending the
/// same messages in the same order as a finger would, with currentTouch and hoveredObject set
/// while they run.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>One finger (or the mouse) on the screen.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		/// <summary>The object under the touch now.</summary>
		public GameObject current;
		/// <summary>The object the touch went down on.</summary>
		public GameObject pressed;
		/// <summary>The object being dragged, if any.</summary>
		public GameObject dragged;
	}

	/// <summary>The touch whose event is being sent; null outside of event handling.</summary>
	public static MouseOrTouch currentTouch;

	/// <summary>The object under the touch while one is being handled.</summary>
	public static GameObject hoveredObject;

	public Camera cachedCamera
	{
		get { return GetComponent<Camera>(); }
	}

	/// <summary>
	/// Calls the named method on every script of the object that has it. Methods may be private and
	/// take no argument, or one that the given value fits. Nothing happens for a missing or inactive
	/// object.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return;
		}
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (mb == null)
			{
				continue;
			}
			MethodInfo method = FindHandler(mb.GetType(), funcName, obj);
			if (method == null)
			{
				continue;
			}
			try
			{
				method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { obj });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
			}
		}
	}

	static MethodInfo FindHandler(Type type, string funcName, object obj)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		MethodInfo noArgs = null;
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != funcName)
				{
					continue;
				}
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && obj != null && ps[0].ParameterType.IsInstanceOfType(obj))
				{
					return m;
				}
				if (ps.Length == 1 && obj == null && !ps[0].ParameterType.IsValueType)
				{
					return m;
				}
				if (ps.Length == 0 && noArgs == null)
				{
					noArgs = m;
				}
			}
		}
		return noArgs;
	}

	/// <summary>A tap on the object at the screen point: OnPress(true), OnPress(false), then OnClick.</summary>
	public static void Click(GameObject go, Vector2 screenPos = default(Vector2))
	{
		MouseOrTouch touch = new MouseOrTouch();
		touch.current = go;
		touch.pressed = go;
		touch.pos = screenPos;
		Begin(touch);
		try
		{
			Notify(go, "OnPress", true);
			Notify(go, "OnPress", false);
			Notify(go, "OnClick", null);
		}
		finally
		{
			End();
		}
	}

	/// <summary>
	/// A drag of the object by delta pixels, from the screen point, that ends over dropTarget
	/// (null for nothing):
	/// OnPress(true), OnDragStart, OnDrag(delta), OnDragEnd on the object, OnDrop(object) on the
	/// target, then OnPress(false) on the object. While the finger moves, currentTouch.current and
	/// hoveredObject are the target.
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta, GameObject dropTarget, Vector2 screenPos = default(Vector2))
	{
		MouseOrTouch touch = new MouseOrTouch();
		touch.current = go;
		touch.pressed = go;
		touch.pos = screenPos;
		Begin(touch);
		try
		{
			Notify(go, "OnPress", true);
			touch.dragged = go;
			Notify(go, "OnDragStart", null);
			touch.current = dropTarget;
			hoveredObject = dropTarget;
			touch.delta = delta;
			touch.totalDelta = delta;
			touch.pos += delta;
			Notify(go, "OnDrag", delta);
			Notify(go, "OnDragEnd", null);
			Notify(dropTarget, "OnDrop", go);
			Notify(go, "OnPress", false);
		}
		finally
		{
			End();
		}
	}

	static void Begin(MouseOrTouch touch)
	{
		currentTouch = touch;
		hoveredObject = touch.current;
	}

	static void End()
	{
		currentTouch = null;
		hoveredObject = null;
	}
}
