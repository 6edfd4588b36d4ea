// Stand-in for Photon PUN's PhotonView and [RPC] attribute (Photon's cloud is not available here):
// with the local player alone, an RPC to All/AllBuffered or to the local player runs the [RPC]
// methods of this object's components at once (a returned IEnumerator runs as a coroutine);
// Others reach nobody.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute
{
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;

	public static PhotonView Get(Component component)
	{
		return component.GetComponent<PhotonView>();
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered) Execute(methodName, parameters);
		else CheckRoom();
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer.isLocal) Execute(methodName, parameters);
		else CheckRoom();
	}

	bool CheckRoom()
	{
		if (PhotonNetwork.room != null) return true;
		Debug.LogWarning("Cannot send RPCs outside a room! RPC dropped.");
		return false;
	}

	void Execute(string methodName, object[] parameters)
	{
		if (!CheckRoom()) return;
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name != methodName || !method.IsDefined(typeof(RPC), true) || method.GetParameters().Length != parameters.Length) continue;
				object result = null;
				try { result = method.Invoke(behaviour, parameters); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				IEnumerator routine = result as IEnumerator;
				if (routine != null) behaviour.StartCoroutine(routine);
			}
		}
	}
}
