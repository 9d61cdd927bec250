/*
 * Runs a movePlayer component outside Unity. It builds a server copy and a local-player copy of
 * the same player, feeds each frame either to the client's Update or as a trigger hit on the
 * server, and copies the server's synced state to the client after every frame. It returns one
 * text line per frame describing the client.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

static class Program {
	static movePlayer Spawn (bool isServer) {
		var obj = new GameObject ();
		obj.AddComponent<NetworkIdentity> ();
		obj.AddComponent<CharacterController> ();
		obj.AddComponent<SkinnedMeshRenderer> ();
		var player = obj.AddComponent<movePlayer> ();
		player.isServer = isServer;
		// Each copy is either the server or the local player, never both, so server-only and
		// local-only paths run on separate objects.
		player.isLocalPlayer = !isServer;
		player.cam = new Camera ();
		player.anim = new Animator ();
		player.bar = new Image ();
		player.skin = player.gun = obj;
		player.bullet = new GameObject ();
		obj.SendMessage ("Start");
		if (!isServer) {
			player.OnStartLocalPlayer ();
		}
		return player;
	}

	static void Sync (movePlayer server, movePlayer client, bool initialState) {
		var writer = new NetworkWriter ();
		if (server.OnSerialize (writer, initialState)) {
			client.OnDeserialize (new NetworkReader (writer), initialState);
		}
		// Clearing the dirty bits makes the next non-initial sync carry only changes made after
		// this one.
		server.syncVarDirtyBits = 0;
	}

	public static string Play (params string[] frames) {
		NetworkServer.active = NetworkClient.active = NetworkServer.localClientActive = true;
		NetworkServer.objects.Clear ();
		var server = Spawn (true);
		var client = Spawn (false);
		NetworkServer.Spawn (server.gameObject);
		Sync (server, client, true);
		var output = "";
		foreach (var frame in frames) {
			if (frame == "hit") {
				// The collider is the last object in the list whose lifetime is still above zero.
				server.gameObject.SendMessage ("OnTriggerEnter", new Collider { gameObject = NetworkServer.objects.FindLast (obj => obj.lifetime > 0) });
			} else {
				// Any other frame is a '+'-joined set of key names held for this one Update.
				Input.keys = frame;
				client.gameObject.SendMessage ("Update");
			}
			Sync (server, client, false);
			var transform = client.transform;
			// Subtracting one leaves out the server player, which was added to the object list
			// before any frame ran.
			output += $"{frame}: {client.name} {client.skin.GetComponent<SkinnedMeshRenderer> ().materials[0].color} at {transform.position} turned {transform.eulerAngles.Y} {string.Join (" ", client.anim.parameters)} camera {client.cam.enabled} health {client.bar.fillAmount} bullets {NetworkServer.objects.Count (obj => obj.lifetime > 0) - 1}\n";
		}
		return output;
	}

	static void Main (string[] args) => Console.Write (Play (args));
}
