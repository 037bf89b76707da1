// Stand-in for Photon PUN 1.x's PhotonView (ownership, RPC dispatch to [PunRPC] methods by exact
// argument types, loop-back to this client), PhotonTargets, PunRPC, PhotonStream (boxed values
// kept first in first out), PhotonMessageInfo and Photon.MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIns;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
	internal PhotonView photonView;
	internal double timestamp;

	internal PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
	{
		this.sender = sender;
		photonView = view;
		timestamp = Engine.time;
	}
}

public class PhotonStream
{
	internal List<object> data = new List<object>();
	internal bool writing;
	int read;

	internal PhotonStream(bool writing) { this.writing = writing; }

	public bool isWriting { get { return writing; } }

	public void SendNext(object obj)
	{
		if (!writing) { Debug.LogError("PhotonStream.SendNext: the stream is reading."); return; }
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (writing) { Debug.LogError("PhotonStream.ReceiveNext: the stream is writing."); return null; }
		return read < data.Count ? data[read++] : null;
	}

	internal void StartReading()
	{
		writing = false;
		read = 0;
	}
}

public class PhotonView : MonoBehaviour
{
	public int viewID { get; set; }
	public int ownerId { get; set; }

	public bool isSceneView { get { return ownerId == 0; } }
	public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); } }

	// A live view in the scene, inactive ones included.
	public static PhotonView Find(int viewID)
	{
		foreach (var g in Engine.objects.ToArray())
			if (g.InScene)
				foreach (var c in g.components)
					if (c is PhotonView v && !v._destroyed && v.viewID == viewID) return v;
		return null;
	}

	public void TransferOwnership(PhotonPlayer newOwner)
	{
		ownerId = newOwner == null ? 0 : newOwner.ID;
		Host.Record("PhotonView.TransferOwnership", viewID, ownerId);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!Sent(methodName, target, parameters)) return;
		// The RPC is recorded and never sent to other clients. Only the local copy runs, and only
		// for All, or for MasterClient when this client is master. Others runs nowhere, unlike
		// PUN, which sends it to the other players in the room.
		if (target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient))
			Execute(methodName, parameters, PhotonNetwork.player);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (!Sent(methodName, targetPlayer, parameters)) return;
		if (targetPlayer == null) { Debug.LogError("RPC " + methodName + " of view " + viewID + ": the target player is null."); return; }
		if (targetPlayer == PhotonNetwork.player) Execute(methodName, parameters, PhotonNetwork.player);
	}

	// Records the call; false (with a warning) outside a room.
	bool Sent(string method, object target, object[] args)
	{
		Host.Record("PhotonView.RPC", new object[] { viewID, method, target }.Concat(args ?? new object[0]).ToArray());
		if (PhotonNetwork.room != null) return true;
		Debug.LogWarning("RPC " + method + " of view " + viewID + " not sent: the client is not in a room.");
		return false;
	}

	// Runs an RPC here: on every MonoBehaviour of this object, the [PunRPC] overload of that name
	// whose parameters take the exact runtime types (a trailing PhotonMessageInfo is optional).
	internal void Execute(string method, object[] args, PhotonPlayer sender)
	{
		if (this == null) return;
		args = args ?? new object[0];
		var info = new PhotonMessageInfo(sender, this);
		bool called = false;
		foreach (var c in gameObject.components.ToArray())
		{
			if (!(c is MonoBehaviour mb) || mb._destroyed) continue;
			var ms = Messaging.Methods(mb.GetType(), method).Where(m => m.IsDefined(typeof(PunRPC), true)).ToArray();
			var pick = ms.FirstOrDefault(m => Takes(m, args, true)) ?? ms.FirstOrDefault(m => Takes(m, args, false));
			if (pick == null) continue;
			called = true;
			var call = pick.GetParameters().Length == args.Length ? args.ToArray() : args.Concat(new object[] { info }).ToArray();
			Messaging.Invoke(mb, pick, call);
		}
		if (!called)
			Debug.LogError("PhotonView with ID " + viewID + " has no [PunRPC] method \"" + method + "\" that takes ("
				+ string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)) + ").");
	}

	static bool Takes(MethodInfo m, object[] args, bool exact)
	{
		var ps = m.GetParameters();
		int n = ps.Length;
		if (n == args.Length + 1 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo)) n--;
		else if (n != args.Length) return false;
		for (int i = 0; i < n; i++)
		{
			var t = ps[i].ParameterType;
			if (args[i] == null ? !Messaging.Fits(t, null) : exact ? t != args[i].GetType() : !t.IsInstanceOfType(args[i])) return false;
		}
		return true;
	}

	// The observers: every MonoBehaviour on this object with OnPhotonSerializeView(stream, info).
	internal void Observe(PhotonStream stream, PhotonMessageInfo info)
	{
		// Every MonoBehaviour with OnPhotonSerializeView is treated as an observer. PUN calls only
		// the components in the view's observed list.
		foreach (var c in gameObject.components.ToArray())
			if (c is MonoBehaviour mb && !mb._destroyed)
				foreach (var m in Messaging.Methods(mb.GetType(), "OnPhotonSerializeView"))
					if (m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }))
						Messaging.Invoke(mb, m, new object[] { stream, info });
	}

	public override string ToString()
	{
		return "View (" + viewID + ") " + (_gameObject == null ? "" : _gameObject.name) + (isSceneView ? " (scene)" : "");
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
