/*
 * Drives a networked player: on the local player, Update reads keys to move, turn, jump and fire,
 * while only the server handles bullet hits and lowers the synchronized health. Firing goes
 * through CallCmdfire, which runs Cmdfire directly on a host or sends a command message that the
 * server dispatches to InvokeCmdCmdfire. Health writes go through Networkhealth, which marks the
 * value dirty; OnSerialize then sends it, and OnDeserialize on clients passes it to life to refill
 * the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class movePlayer : NetworkBehaviour {

	public int speed = 6;
	public int rotateSpeed = 60;
	public int runSpeed = 10;
	public float jumpSpeed;
	public float gravity = 14.0f;
	public Camera cam;
	public GameObject skin;
	public GameObject gun;
	public GameObject bullet;
	private CharacterController controller;

	/// <summary>
	/// Health is a 0 to 1 fraction shown directly as bar fill; each bullet hit takes 0.1, so about
	/// ten hits empty it from full.
	/// </summary>
	[SyncVar (hook = "life")] public float health =1;
	public Image bar;
	public Animator anim;

	void Start(){
		// Every copy starts with its camera off, and Update re-enables it only for the local
		// player, so each client views through its own player.
		cam.enabled = false;
		controller = GetComponent<CharacterController> ();
	}

	void Update () {
		if(!isLocalPlayer){
			return;
		}

		cam.enabled = true;
		if(Input.GetKey(KeyCode.W)){
			if(Input.GetKey(KeyCode.LeftShift)){
				transform.Translate (new Vector3(0,0,runSpeed * Time.deltaTime));
				// animPar is 2 for running, 1 for walking forward or back, and 0 for idle.
				anim.SetInteger ("animPar",2);
			}

			else{
				transform.Translate (new Vector3(0,0,speed * Time.deltaTime));
				anim.SetInteger ("animPar",1);
			}

		}

		else if(Input.GetKey(KeyCode.S)){
			transform.Translate (new Vector3(0,0,-speed * Time.deltaTime));
			anim.SetInteger ("animPar",1);
		}

		else{
			anim.SetInteger ("animPar",0);
		}

		if(Input.GetKeyDown(KeyCode.X)){
			CallCmdfire();
		}

		if(Input.GetKey(KeyCode.D)){
			transform.Rotate (new Vector3(0,rotateSpeed * Time.deltaTime,0));
		}

		if(Input.GetKey(KeyCode.A)){
			transform.Rotate (new Vector3(0,-rotateSpeed * Time.deltaTime,0));
		}

		// jumpSpeed acts as vertical velocity: Space sets it to 10 while grounded, then each
		// airborne frame subtracts gravity times deltaTime, so with gravity 14 the rise stops
		// after about 0.71 s.
		if (controller.isGrounded) {
			if (Input.GetKeyDown (KeyCode.Space)) {
				jumpSpeed = 10;
			}
		}

		else {
			jumpSpeed -= gravity * Time.deltaTime;
		}

		controller.Move (new Vector3 (0, jumpSpeed * Time.deltaTime, 0));
	
	}
		
	public override void OnStartLocalPlayer(){
		gameObject.name = "myPlayer";
		skin.GetComponent<SkinnedMeshRenderer> ().materials [0].color = Color.green;
	}

	[Command]
	public void Cmdfire(){
		GameObject clone = Instantiate (bullet);
		clone.name = "bullet";
		clone.transform.position = gun.transform.position;
		clone.AddComponent<Rigidbody> ();
		// The bullet gets a Rigidbody at runtime and is pushed along the shooter's facing; the
		// server spawns it to clients and destroys it after 4 seconds.
		clone.GetComponent<Rigidbody> ().AddForce (transform.forward * 1000);
		NetworkServer.Spawn (clone);
		Destroy (clone, 4f);
	}

	void OnTriggerEnter(Collider other){
		if(!isServer){
			return;
		}

		// Hits are recognised by name, which depends on Cmdfire renaming each clone to "bullet".
		if(other.name == "bullet"){
			Networkhealth = health - 0.1f;
			Destroy (other.gameObject);
		}
	}

	public void life(float health){
		bar.fillAmount = health;
		if (bar.fillAmount == 0) {
		}
	}

	//autogenerate
	private void UNetVersion(){
	}
	public float Networkhealth{
		get{
			return health;
		}
		set{
			uint dirtyBit = 1u;
			// On a host, this calls the hook for the local client, and the guard flag keeps that
			// call from re-entering the hook.
			if(NetworkServer.localClientActive && !base.syncVarHookGuard){
				base.syncVarHookGuard = true;
				life (value);
				base.syncVarHookGuard = false;
			}
			base.SetSyncVar<float> (value, ref health, dirtyBit);
		}
	}

	/// <summary>
	/// This id links the message sent by CallCmdfire to InvokeCmdCmdfire, through the registration
	/// in the static constructor.
	/// </summary>
	static int kCmdCmdfire = 607791752;
	protected static void InvokeCmdCmdfire (NetworkBehaviour obj, NetworkReader reader)
	{
		if(!NetworkServer.active){
			Debug.LogError ("Command Cmdfire called on client.");
			return;
		}
		((movePlayer)obj).Cmdfire ();
	}

	public void CallCmdfire(){
		if(!NetworkClient.active){
			Debug.LogError ("Command function Cmdfire called on server.");
			return;
		}
		if(base.isServer){
			Cmdfire ();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter ();
		networkWriter.Write ((short)0);
		networkWriter.Write ((short)5);
		networkWriter.WritePackedUInt32 ((uint)kCmdCmdfire);
		// The netId lets the server find which player object should run the command.
		networkWriter.Write (GetComponent<NetworkIdentity> ().netId);
		base.SendCommandInternal (networkWriter, 0, "Cmdfire");
	}

	static movePlayer(){
		NetworkBehaviour.RegisterCommandDelegate (typeof(movePlayer), movePlayer.kCmdCmdfire, new NetworkBehaviour.CmdDelegate (movePlayer.InvokeCmdCmdfire));
		NetworkCRC.RegisterBehaviour ("movePlayer", 0);
	}

	/// <summary>
	/// With forceAll, only health is written, with no mask; otherwise the dirty mask is written
	/// first, then health if bit 1 is set. OnDeserialize reads the same two layouts, with
	/// initialState matching forceAll.
	/// </summary>
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		if(forceAll){
			writer.Write (health);
			return true;
		}
		bool changed = false;
		if((base.syncVarDirtyBits & 1u) != 0u){
			if(!changed){
				writer.WritePackedUInt32 (base.syncVarDirtyBits);
				changed = true;
			}
			writer.Write (health);
		}
		if(!changed){
			writer.WritePackedUInt32 (base.syncVarDirtyBits);
		}
		return changed;
	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
		if(initialState){
			health = reader.ReadSingle ();
			return;
		}
		uint dirtyBits = reader.ReadPackedUInt32 ();
		if((dirtyBits & 1) != 0){
			life (reader.ReadSingle ());
		}
	}
}
