using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a player does with the queue's pieces, through the host's touches: finds the piece that
/// can be picked up, a spot where the game would take it, and drags it there with one finger.
/// The start and the tests share it.
/// </summary>
public static class Player
{
	/// <summary>Where a connector may go so that the whole piece stays on screen, left of the queue.</summary>
	static readonly Rect field = new Rect(-460f, -290f, 730f, 560f);

	static readonly FieldInfo canAttach = typeof(BranchAttach).GetField("canAttach", BindingFlags.Instance | BindingFlags.NonPublic);
	static readonly FieldInfo treatCanAttach = typeof(TreatAttach).GetField("canAttach", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>The piece in the first slot that can be picked up now, or null.</summary>
	public static BranchAttach CurrentPiece()
	{
		return GameObject.FindGameObjectsWithTag("CurrentPiece").Select(g => g.GetComponent<BranchAttach>())
			.FirstOrDefault(p => p != null && p.isCurrentPiece && p.collider.enabled);
	}

	/// <summary>The treat in the first slot that can be picked up now, or null.</summary>
	public static TreatAttach CurrentTreat()
	{
		return GameObject.FindGameObjectsWithTag("CurrentPiece").Select(g => g.GetComponent<TreatAttach>())
			.FirstOrDefault(p => p != null && p.isCurrentPiece && p.collider.enabled);
	}

	/// <summary>The piece or the treat in the first slot that can be picked up now, or null.</summary>
	public static GamePieceAttach CurrentPieceOrTreat()
	{
		return (GamePieceAttach)CurrentTreat() ?? CurrentPiece();
	}

	/// <summary>The world point of the piece's (or the treat's) connector.</summary>
	public static Vector2 Connector(GamePieceAttach piece)
	{
		var treat = piece as TreatAttach;
		Vector3 p = (treat != null ? treat.parentConnector : ((BranchAttach)piece).parentConnector).transform.position;
		return new Vector2(p.x, p.y);
	}

	/// <summary>Whether the game would take the piece with its connector held over the point:
	/// asks the piece's own CheckAttach, with the piece at its drag scale, and leaves the piece
	/// as it was.</summary>
	public static bool Fits(GamePieceAttach piece, Vector2 point)
	{
		Transform t = piece.transform;
		Vector3 position = t.position, scale = t.localScale;
		var fields = new List<KeyValuePair<FieldInfo, object>>();
		for (Type type = piece.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				fields.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(piece)));
		t.localScale = Vector3.one;
		t.position += (Vector3)(point - Connector(piece));
		var treat = piece as TreatAttach;
		if (treat != null) treat.CheckAttach();
		else ((BranchAttach)piece).CheckAttach();
		bool fits = (bool)(treat != null ? treatCanAttach : canAttach).GetValue(piece);
		foreach (KeyValuePair<FieldInfo, object> f in fields) f.Key.SetValue(piece, f.Value);
		t.localScale = scale;
		t.position = position;
		return fits;
	}

	/// <summary>A point over an attachment collider (or a butterfly's flower) where the piece
	/// fits and stays on screen, lowest first; null when there is none.</summary>
	public static Vector2? DropPoint(GamePieceAttach piece)
	{
		var branch = piece as BranchAttach;
		Vector3[] reach = branch == null ? new Vector3[0]
			: branch.connectColliders.Select(c => c.transform.localPosition - branch.parentConnector.transform.localPosition).ToArray();
		foreach (Component c in UnityEngine.Object.FindObjectsOfType(typeof(ConnectionColliders)).Cast<Component>().Where(c => c.gameObject.layer == Scenes.ConnectLayer)
			.Concat(UnityEngine.Object.FindObjectsOfType(typeof(ButterflyPerch)).Cast<Component>())
			.Where(c => c.collider.enabled).OrderBy(c => c.transform.position.y))
		{
			var point = new Vector2(c.transform.position.x, c.transform.position.y);
			if (field.Contains(point) && reach.All(r => field.Contains(point + new Vector2(r.x, r.y))) && Fits(piece, point))
				return point;
		}
		return null;
	}

	/// <summary>Puts a finger on the piece and starts dragging it.</summary>
	public static void Pick(GamePieceAttach piece)
	{
		finger = Scenes.ScreenPoint(piece.gameObject);
		Host.TouchDown(finger);
		Host.Step();
		MoveFinger(new Vector2(-10f, 0f));
	}

	/// <summary>Moves the held piece until its connector is over the point, correcting the finger
	/// by what the player sees, as the game offsets and stretches the drag.</summary>
	public static void MoveConnector(GamePieceAttach piece, Vector2 point)
	{
		for (int frame = 0; frame < 120; frame++)
		{
			Vector2 error = point - Connector(piece);
			if (frame > 20 && error.magnitude < 0.1f) return;
			MoveFinger(error * 0.7f);
		}
	}

	/// <summary>Moves the finger by so many screen pixels, for a frame.</summary>
	public static void MoveFinger(Vector2 by)
	{
		finger += by;
		Host.TouchMove(finger);
		Host.Step();
	}

	/// <summary>Lifts the finger; the piece attaches or goes home.</summary>
	public static void Release()
	{
		Host.TouchUp();
		Host.Step(2);
	}

	/// <summary>Picks the piece, drags its connector over the point and lets go.</summary>
	public static void Drop(GamePieceAttach piece, Vector2 point)
	{
		Pick(piece);
		MoveConnector(piece, point);
		Release();
	}

	static Vector2 finger;
}
