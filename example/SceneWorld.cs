// The start's 3D part: the player and the prefabs PoolManager pools, as blank boxes and spheres (floor top at
// local y 0.9 over a 5 x 5 area, ball of radius 0.5).
using System.Collections.Generic;
using UnityEngine;

public partial class Scene
{
	void BuildPlayer()
	{
		// The ball is a child of Player on layer 12 with a radius 0.5 sphere collider and a
		// rigidbody; trail and camera container are its siblings, and the MainCamera tag lets
		// Camera.main find the camera.
		GameObject _player = new GameObject("Player");
		Player = _player.AddComponent<PlayerScript>();
		Ball = Child("Ball", _player);
		Ball.layer = 12;
		Ball.AddComponent<SphereCollider>().radius = 0.5f;
		Ball.AddComponent<Rigidbody>().mass = 1;
		Ball.AddComponent<MeshRenderer>();
		Ball.AddComponent<BallScript>().ballObject = Child("BallObject", Ball);
		Player.playerObject = Ball;
		Player.playerTrail = Child("Trail", _player);
		Player.cameraContainer = Child("CameraContainer", _player);
		GameObject _camera = Child("Main Camera", Player.cameraContainer);
		_camera.tag = "MainCamera";
		_camera.AddComponent<Camera>();
	}

	void BuildPrefabs(PoolManager _pool, InventoryManager _inventory)
	{
		// Room types 1 to 8 match the range GameManager.PlaceRoom draws from, Random.Range(1, 9).
		_pool.prefabRoom1 = Room(1);
		_pool.prefabRoom2 = Room(2);
		_pool.prefabRoom3 = Room(3);
		_pool.prefabRoom4 = Room(4);
		_pool.prefabRoom5 = Room(5);
		_pool.prefabRoom6 = Room(6);
		_pool.prefabRoom7 = Room(7);
		_pool.prefabRoom8 = Room(8);
		// Cube types 101 to 103 go to CubeScript.type; the third carries two walls at z plus and
		// minus 1.25 on its own transform.
		_pool.prefabCube1 = Cube("Cube1", 101, new Vector3(0.5f, 1.6f, 0.5f));
		_pool.prefabCube2 = Cube("Cube2", 102, new Vector3(0.4f, 0.4f, 0.4f));
		GameObject _cubeAndWall = Cube("CubeAndWall1", 103, new Vector3(0.6f, 1.6f, 0.6f));
		CubeScript _cubeScript = _cubeAndWall.GetComponent<CubeScript>();
		_cubeScript.wall1 = Block("wall1", _cubeAndWall, new Vector3(0, 0, 1.25f), new Vector3(0.2f, 1.6f, 1.9f));
		_cubeScript.wall2 = Block("wall2", _cubeAndWall, new Vector3(0, 0, -1.25f), new Vector3(0.2f, 1.6f, 1.9f));
		_pool.prefabCubeAndWall1 = _cubeAndWall;
		// The two trigger prefabs differ only in name, layer, tag and script; Show tells goal from
		// door by the Goal tag.
		_pool.prefabDoorTrigger = Trigger("DoorTrigger", 15, "DoorTrigger");
		_pool.prefabDoorTrigger.AddComponent<DoorTriggerScript>();
		_pool.prefabGoalTrigger = Trigger("GoalTrigger", 17, "Goal");
		_pool.prefabGoalTrigger.AddComponent<GoalTriggerScript>();
		_pool.prefabFxDoorTrigger = Prefab("FxDoorTrigger");
		_pool.prefabFxDoorTrigger.AddComponent<ParticleSystem>();
		_pool.prefabFxDoorTrigger.AddComponent<FxDoorTriggerScript>();

		GameObject _background = Prefab("BackgroundItem1");
		BackgroundItemContainerScript _container = _background.AddComponent<BackgroundItemContainerScript>();
		_container.backgroundItems = new GameObject[4];
		// Item sizes by index: 0 gives (1, 1, 1), 1 gives (2, 2, 2), 2 gives (1, 3, 1), 3 gives
		// (2, 4, 2); GameManager.InitBackground activates one of the four at random.
		for (int i = 0; i < 4; i++) {
			GameObject _item = Child("Item" + (i + 1), _background);
			_item.AddComponent<MeshRenderer>().size = new Vector3(1 + i % 2, 1 + i, 1 + i % 2);
			_item.AddComponent<BackgroundItemScript>();
			_container.backgroundItems[i] = _item;
		}
		_pool.prefabBackgroundItem1 = _background;

		_pool.prefabEnemyBall1 = Prefab("EnemyBall1");
		_pool.prefabEnemyBall1.AddComponent<Rigidbody>();
		_pool.prefabEnemyBall1.AddComponent<EnemyFollowBallScript>();

		// one ball per inventory id, each with its own camera colour
		int[] _order = _inventory.GetInventoryItemOrder();
		_pool.prefabInventoryItems = new GameObject[_order.Length];
		for (int i = 0; i < _order.Length; i++) {
			GameObject _item = Prefab("InventoryItem" + _order[i]);
			_item.AddComponent<MeshRenderer>();
			InventoryItemScript _script = _item.AddComponent<InventoryItemScript>();
			_script.id = _order[i];
			// Each channel is the id times a constant, modulo 100, over 100, so it stays in 0 to
			// 0.99; id 3 gives (0.11, 0.77, 0.49).
			_script.backgroundColor = new Color((_order[i] * 37 % 100) / 100f, (_order[i] * 59 % 100) / 100f, (_order[i] * 83 % 100) / 100f);
			_pool.prefabInventoryItems[i] = _item;
		}

		GameObject _itemContainer = Prefab("InventoryItemContainer");
		_itemContainer.AddComponent<InventoryItemContainerScript>().itemObject = Child("itemObject", _itemContainer);
		_inventory.prefabInventoryItemContainer = _itemContainer;

		// The level button prefab goes through the same builder as the endless mode buttons.
		UI.prefabLevelButton = Prefab("LevelButton");
		LevelButton(UI.prefabLevelButton);
	}

	static GameObject Prefab(string _name)
	{
		GameObject _prefab = new GameObject(_name);
		Host.MakePrefab(_prefab);
		return _prefab;
	}

	// A room: floor (layer 11, top at local y 0.9), cube container, the six floor parts of types 4, 6 and 8,
	// and for types 3, 5 and 7 a small wall block clear of every door trigger spot.
	static GameObject Room(int _type)
	{
		GameObject _room = Prefab("Room" + _type);
		RoomScript _script = _room.AddComponent<RoomScript>();
		_script.type = _type;
		// The floor collider is 0.5 high and centred at y 0.65 by Floor, so it spans 0.4 to 0.9.
		_script.Floor = Floor("Floor", _room, Vector3.zero, new Vector3(5, 0.5f, 5));
		_script.FloorMeshRenderer = _script.Floor.GetComponent<MeshRenderer>();
		_script.FloorMeshCollider = _script.Floor.GetComponent<MeshCollider>();
		_script.cubeContainer = Child("cubeContainer", _room);
		// Only types 4, 6 and 8 get the six parts; every other type keeps empty arrays rather than
		// null.
		int _parts = (_type == 4 || _type == 6 || _type == 8) ? 6 : 0;
		_script.arrayFloorParts = new GameObject[_parts];
		_script.arrayFloorPartsMeshRenderers = new MeshRenderer[_parts];
		_script.arrayFloorPartsMeshColliders = new MeshCollider[_parts];
		// a 3 x 2 grid, numbered round the room so that neighbours in the list touch
		int[] _column = { 0, 1, 2, 2, 1, 0 };
		// Part i sits at x = (column - 1) * 5/3 and z 1.25 for i below 3, else -1.25: part 1 at
		// (-1.67, 1.25), part 4 at (1.67, -1.25), each 5/3 by 2.5.
		for (int i = 0; i < _parts; i++) {
			GameObject _part = Floor("FloorPart" + (i + 1), _room, new Vector3((_column[i] - 1) * 5 / 3f, 0, i < 3 ? 1.25f : -1.25f), new Vector3(5 / 3f, 0.5f, 2.5f));
			_script.arrayFloorParts[i] = _part;
			_script.arrayFloorPartsMeshRenderers[i] = _part.GetComponent<MeshRenderer>();
			_script.arrayFloorPartsMeshColliders[i] = _part.GetComponent<MeshCollider>();
		}
		// Types 4 and 8 switch off the whole floor's renderer and collider, leaving only the
		// parts; type 6 keeps both.
		if (_type == 4 || _type == 8) {
			_script.FloorMeshRenderer.enabled = _script.FloorMeshCollider.enabled = false;
		}
		if (_type == 3 || _type == 5 || _type == 7) {
			// The wall is 0.8 high centred at y 1.3, so it stands from 0.9, the floor top, to 1.7;
			// type 7 puts it at z 2.2, types 3 and 5 at x 2.2.
			GameObject _wall = Block("Wall", _room, _type == 7 ? new Vector3(0, 1.3f, 2.2f) : new Vector3(2.2f, 1.3f, 0), new Vector3(0.4f, 0.8f, 0.4f));
			_wall.isStatic = true;
		}
		return _room;
	}

	static GameObject Floor(string _name, GameObject _room, Vector3 _offset, Vector3 _size)
	{
		GameObject _floor = Child(_name, _room);
		_floor.layer = 11;
		_floor.AddComponent<MeshRenderer>().size = _size;
		MeshCollider _collider = _floor.AddComponent<MeshCollider>();
		// The offset moves the collider centre, not the object, so every floor part's transform
		// stays at the room's origin; the added 0.65 puts the top of a 0.5 high floor at 0.9.
		_collider.center = _offset + new Vector3(0, 0.65f, 0);
		_collider.size = _size;
		_floor.AddComponent<FloorScript>();
		return _floor;
	}

	// A solid box on layer 13 (walls and cubes).
	static GameObject Block(string _name, GameObject _parent, Vector3 _position, Vector3 _size)
	{
		// With no parent the block becomes its own prefab through Prefab, as Cube uses it; with a
		// parent it is a child at that local position.
		GameObject _block = _parent == null ? Prefab(_name) : Child(_name, _parent);
		_block.layer = 13;
		_block.transform.localPosition = _position;
		_block.AddComponent<BoxCollider>().size = _size;
		_block.AddComponent<MeshRenderer>().size = _size;
		return _block;
	}

	static GameObject Cube(string _name, int _type, Vector3 _size)
	{
		GameObject _cube = Block(_name, null, Vector3.zero, _size);
		Rigidbody _body = _cube.AddComponent<Rigidbody>();
		// Kinematic and without gravity, so physics never moves the cube; only code setting its
		// position does.
		_body.isKinematic = true;
		_body.useGravity = false;
		_cube.AddComponent<CubeScript>().type = _type;
		return _cube;
	}

	static GameObject Trigger(string _name, int _layer, string _tag)
	{
		GameObject _trigger = Prefab(_name);
		_trigger.layer = _layer;
		_trigger.tag = _tag;
		BoxCollider _collider = _trigger.AddComponent<BoxCollider>();
		_collider.isTrigger = true;
		_collider.size = new Vector3(0.8f, 0.8f, 0.8f);
		_trigger.AddComponent<MeshRenderer>().size = _collider.size;
		// Tracked registers each copy in Awake so Show can list it.
		_trigger.AddComponent<Tracked>();
		return _trigger;
	}

	// On the trigger prefabs: lets show find their copies in the scene (the engine has no search by tag).
	public class Tracked : MonoBehaviour
	{
		/// <summary>
		/// Filled by every Tracked Awake and emptied only by Scene.Load; Show skips destroyed or
		/// inactive entries.
		/// </summary>
		public static readonly List<GameObject> copies = new List<GameObject>();

		void Awake()
		{
			copies.Add(gameObject);
		}
	}
}
