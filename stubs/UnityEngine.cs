// A plain stand-in for Unity and its networking: only what movePlayer.cs calls, so that it runs outside Unity.
global using Vector3 = System.Numerics.Vector3;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { W, S, A, D, X, Space, LeftShift }
	public enum Color { white, green }
	public class Material { public Color color; }
	/// <summary>
	/// This stub uses a fixed frame time; in Unity it varies from frame to frame.
	/// </summary>
	public static class Time { public static float deltaTime = 0.02f; }
	public static class Debug {
		public static void LogError (object message) => Console.Error.WriteLine (message);
	}
	public static class Input {
		public static string keys = "";
		public static bool GetKey (KeyCode key) => keys.Split ('+').Contains (key.ToString ());
		/// <summary>
		/// Unlike Unity, where GetKeyDown is true only in the frame a key goes down, this stub
		/// reports it for every frame the key is held.
		/// </summary>
		public static bool GetKeyDown (KeyCode key) => GetKey (key);
	}
	public class Object {
		/// <summary>
		/// This stub returns a new empty object rather than a copy of the original, as Unity would.
		/// </summary>
		public static GameObject Instantiate (GameObject original) => new GameObject ();
		/// <summary>
		/// Unlike Unity, which removes the object after the delay, this stub only records the delay
		/// as its lifetime.
		/// </summary>
		public static void Destroy (GameObject obj, float t = 0) => obj.lifetime = t;
	}
	public class GameObject {
		public string name;
		public float lifetime = float.PositiveInfinity;
		public Transform transform = new ();
		public List<Component> components = new ();
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public T AddComponent<T> () where T : Component, new () {
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}
		public void SendMessage (string methodName, params object[] args) {
			foreach (var component in components) {
				component.GetType ().GetMethod (methodName, BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke (component, args);
			}
		}
	}
	public class Component : Object {
		public GameObject gameObject;
		public string name => gameObject.name;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}
	public class MonoBehaviour : Component { }
	public class Collider : Component { }
	public class Camera { public bool enabled; }
	public class SkinnedMeshRenderer : Component { public Material[] materials = { new () }; }
	public class Transform {
		public Vector3 position, eulerAngles;
		/// <summary>
		/// This stub always points along +Z, ignoring rotation, unlike Unity.
		/// </summary>
		public Vector3 forward => Vector3.UnitZ;
		public void Translate (Vector3 translation) => position += translation;
		public void Rotate (Vector3 eulers) => eulerAngles += eulers;
	}
	public class CharacterController : Component {
		public bool isGrounded => transform.position.Y <= 0;
		public void Move (Vector3 motion) {
			transform.position += motion;
			transform.position.Y = Math.Max (transform.position.Y, 0);
		}
	}
	public class Rigidbody : Component {
		public Vector3 force;
		public void AddForce (Vector3 force) => this.force += force;
	}
	public class Animator {
		public Dictionary<string, int> parameters = new ();
		public void SetInteger (string name, int value) => parameters[name] = value;
	}
}

namespace UnityEngine.UI {
	public class Image { public float fillAmount = 1; }
}

namespace UnityEngine.Networking {
	public class SyncVarAttribute : Attribute { public string hook; }
	public class CommandAttribute : Attribute { }
	public class NetworkIdentity : Component { public uint netId; }
	public static class NetworkClient { public static bool active; }
	public static class NetworkServer {
		public static bool active, localClientActive;
		public static List<GameObject> objects = new ();
		public static void Spawn (GameObject obj) => objects.Add (obj);
	}
	public static class NetworkCRC {
		public static void RegisterBehaviour (string name, int channel) { }
	}
	public class NetworkWriter : BinaryWriter {
		public NetworkWriter () : base (new MemoryStream ()) { }
		public void WritePackedUInt32 (uint value) => Write7BitEncodedInt ((int)value);
	}
	public class NetworkReader : BinaryReader {
		public NetworkReader (NetworkWriter writer) : base (writer.BaseStream) {
			BaseStream.Position = 0;
		}
		public uint ReadPackedUInt32 () => (uint)Read7BitEncodedInt ();
	}
	public class NetworkBehaviour : MonoBehaviour {
		public bool isLocalPlayer, isServer, syncVarHookGuard;
		public uint syncVarDirtyBits;
		public delegate void CmdDelegate (NetworkBehaviour obj, NetworkReader reader);
		static Dictionary<int, CmdDelegate> commands = new ();
		public virtual void OnStartLocalPlayer () { }
		public virtual bool OnSerialize (NetworkWriter writer, bool initialState) => false;
		public virtual void OnDeserialize (NetworkReader reader, bool initialState) { }
		protected static void RegisterCommandDelegate (Type type, int cmdHash, CmdDelegate func) => commands[cmdHash] = func;
		protected void SetSyncVar<T> (T value, ref T fieldValue, uint dirtyBit) {
			fieldValue = value;
			syncVarDirtyBits |= dirtyBit;
		}
		protected void SendCommandInternal (NetworkWriter writer, int channelId, string cmdName) {
			var reader = new NetworkReader (writer);
			reader.ReadInt16 ();
			reader.ReadInt16 ();
			commands[(int)reader.ReadPackedUInt32 ()] (NetworkServer.objects[(int)reader.ReadUInt32 ()].GetComponent<NetworkBehaviour> (), reader);
		}
	}
}
