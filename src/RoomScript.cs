/*
 * Controls one pooled room: it places a door trigger, spawns obstacle cubes in preset patterns,
 * animates floor parts, and moves the room up and down with LeanTween before handing itself back
 * to the pool manager. For endless play Activate prepares the room and TweenIn moves it into
 * place; when that move completes, cube colliders are switched on and, for the six-cube rotating
 * pattern, a coroutine starts shooting cubes outward. Player contact arrives through
 * PlayerEnteredRoom and PlayerTouchedDoorTrigger, which raise static events and start a death
 * timer that flashes the floor and then calls TweenOut, whose completion runs Deactivate. In level
 * mode ActivateForLevel resets the floor and the LevelManager's level event starts the configured
 * position, rotation, scale, floor and cube animations. The alive flag gates the player callbacks
 * and TweenOut, and the coroutines that are later stopped are started by name so StopCoroutine can
 * find them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoomScript : MonoBehaviour {

    //events
    public delegate void PlayerActivatedRoom(int roomOrder);
    /// <summary>
    /// Static, so subscribers hear these events from every room instance; each is raised only after
    /// a null check, so having no subscriber is allowed.
    /// </summary>
    public static event PlayerActivatedRoom OnPlayerActivatedRoom;
    public delegate void PlayerActivatedDoor(int roomIndex);
    /// <summary>
    /// Raised with the room's index, not its order, once the last required door-trigger touch is
    /// counted.
    /// </summary>
    public static event PlayerActivatedDoor OnPlayerActivatedDoor;
    public delegate void PlayerActivatedDoorTrigger(Vector3 _position);
    /// <summary>
    /// Raised on every door-trigger touch, before the alive and countdown checks.
    /// </summary>
    public static event PlayerActivatedDoorTrigger OnPlayerActivatedDoorTrigger;
    public delegate void RoomTweenIn(Vector3 _position);
    /// <summary>
    /// Carries the target position of the move-in tween, whereas OnRoomTweenOut carries the
    /// position at the moment the move-out starts.
    /// </summary>
    public static event RoomTweenIn OnRoomTweenIn;
    public delegate void RoomTweenOut(Vector3 _position);
    public static event RoomTweenOut OnRoomTweenOut;
    public delegate void CubeShot(Vector3 _position);
    /// <summary>
    /// Carries the world position of a shot cube at the moment its impulse is applied.
    /// </summary>
    public static event CubeShot OnCubeShot;

    //Components
    private RoomScript roomScript;

    //Movement
    private float tweenInY;
    /// <summary>
    /// Set in Start to 20 below the game manager's deactivate limit; TweenOut moves the room down
    /// to this y. Example: a limit of -10 gives -30.
    /// </summary>
    private float tweenOutY;

    //Variables
    public int type;
    /// <summary>
    /// Set through SetIndex; an index of 1 in a CubesNormal room pins the door trigger to the
    /// centre position, and OnPlayerActivatedDoor reports this value.
    /// </summary>
    private int index;
    /// <summary>
    /// Makes PlayerEnteredRoom act only once per activation; Activate and ActivateForLevel clear
    /// it.
    /// </summary>
    private bool floorTriggerHit;
    /// <summary>
    /// True while RoomDeathTimer runs, so TweenOut knows to stop it.
    /// </summary>
    private bool timerRunning;
    /// <summary>
    /// Duration in seconds of both the move-in and the move-out tweens.
    /// </summary>
    private float animationTime = 0.5f;
    /// <summary>
    /// False from Awake and after Deactivate until Activate or the level event sets it; while false
    /// the player callbacks and TweenOut do nothing, though the door-trigger event still fires.
    /// </summary>
    private bool alive;
    public bool animatingFloor;
    /// <summary>
    /// Set only for the coroutine floor modes; FloorAnimationStep checks it on each pass and
    /// StopFloorAnimations uses it to decide whether to stop the coroutine.
    /// </summary>
    private bool animatingFloorWithCoroutine;
    /// <summary>
    /// True while cubeShooter runs so TweenOut can stop it.
    /// </summary>
    private bool shooting;
    /// <summary>
    /// Set by the six-cube rotating pattern; TweenInFinished starts cubeShooter only when it is
    /// true.
    /// </summary>
    private bool activateCubePhysics;
    /// <summary>
    /// Selects the FloorAnimationStep mode: 1 hides one of six parts at a time, 2 hides one of
    /// three pairs.
    /// </summary>
    private int animatingFloorParts = 1;

    //Objects
    public GameObject Floor;
    public MeshRenderer FloorMeshRenderer;
    public MeshCollider FloorMeshCollider;
    public GameObject cubeContainer;
    private GameObject[] FloorTriggers;
    /// <summary>
    /// Count of door-trigger touches still needed before OnPlayerActivatedDoor fires; Activate sets
    /// it.
    /// </summary>
    private int floorTriggersLeft;
    public GameObject[] arrayFloorParts;
    public MeshRenderer[] arrayFloorPartsMeshRenderers;
    public MeshCollider[] arrayFloorPartsMeshColliders;
    private GameObject cubeParent;
    /// <summary>
    /// The pattern cubes built by CreateCubePattern, in slot order; ShootCube replaces a slot with
    /// a fresh cube, and null means no pattern has been built.
    /// </summary>
    private GameObject[] Cubes;

    //Level mode
    [Header("LEVELS MODE")]
    public int order;
    public bool goal;

    //Animation options
    [Header("Animate position")]
    public bool animationPosition;
    /// <summary>
    /// Each of the position, rotation and scale groups plays only when its flag is set and its
    /// duration is above zero, and ping-pongs between its From and To values.
    /// </summary>
    public float animationPositionDuration;
    public Vector3 animationPositionFrom = Vector3.zero;
    public Vector3 animationPositionTo = Vector3.zero;
    [Header("Animate rotation")]
    public bool animationRotation;
    public float animationRotationDuration;
    public Vector3 animationRotationFrom = Vector3.zero;
    public Vector3 animationRotationTo = Vector3.zero;
    [Header("Animate scale")]
    public bool animationScale;
    public float animationScaleDuration;
    public Vector3 animationScaleFrom = Vector3.zero;
    public Vector3 animationScaleTo = Vector3.zero;
    [Header("Floor cubes")]
    public bool animationFloor;
    /// <summary>
    /// Any value above zero makes the level event build this pattern.
    /// </summary>
    public RoomCubePattern cubePattern;

    //Door triggers
    private Vector3[] doorTriggerPositions;

    /// <summary>
    /// Holds the looping rotation sound so a later rotating pattern can replay the same audio
    /// object, as long as it still exists, instead of starting a new one.
    /// </summary>
    private PoolableReference<AudioObject> soundWallRotate;


    /// <summary>
    /// Subscribes while enabled and unsubscribes in OnDisable, so a disabled pooled room ignores
    /// level activation.
    /// </summary>
    void OnEnable()
    {
        LevelManager.OnActivateLevel += OnActivateLevel;
    }

    void OnDisable()
    {
        LevelManager.OnActivateLevel -= OnActivateLevel;
    }

    /// <summary>
    /// Handles the level event; the level argument is not used. Each transform value is set to its
    /// From value before the tween, so every loop starts from the configured start even if the room
    /// was moved before.
    /// </summary>
    void OnActivateLevel(int _level)
	{
        //ANIMATE POSITION
        if (animationPosition && (animationPositionDuration > 0))
        {
            transform.position = animationPositionFrom;
            // The ping-pong loop keeps running back and forth until Deactivate cancels the tweens
            // on this object.
            LeanTween.move(gameObject, animationPositionTo, animationPositionDuration).setLoopPingPong().setEase(LeanTweenType.easeInOutQuad);
        }

        //ANIMATE ROTATION
        if (animationRotation && (animationRotationDuration > 0))
        {
            // The rotation values are Euler angles in degrees.
            transform.rotation = Quaternion.Euler(animationRotationFrom);
            LeanTween.rotate(gameObject, animationRotationTo, animationRotationDuration).setLoopPingPong().setEase(LeanTweenType.easeInOutQuad);
        }

        //ANIMATE SCALE
        if (animationScale && (animationScaleDuration > 0))
        {
            transform.localScale = animationScaleFrom;
            LeanTween.scale(gameObject, animationScaleTo, animationScaleDuration).setLoopPingPong().setEase(LeanTweenType.easeInOutQuad);
        }

        //Floor parts animation
        if (animationFloor)
        {
            // Only the two floor-cube types animate here: FloorCubes uses the three-pair mode and
            // FloorCubesBackAndFront the six-part mode.
            if ( type == (int)RoomType.FloorCubes ) //Room 4 (floor parts)
            {
				StartFloorAnimation( 2 );
            }else if ( type == (int)RoomType.FloorCubesBackAndFront ) { //Room 8 (floor parts)
				StartFloorAnimation( 3 );
            }
        }

        //Cube pattern
        if ((int)cubePattern > 0)
        {
            // The enum value is passed as an int; CreateCubePattern ignores values that match none
            // of its branches.
            CreateCubePattern( (int)cubePattern );
        }

        // Level rooms become alive here rather than in ActivateForLevel.
        alive = true;
    }


	/// <summary>
	/// Runs once per instance, so the door-trigger table is chosen from the serialized type; a type
	/// with no case leaves doorTriggerPositions null, and GetTriggerPosition must not be called for
	/// such a room.
	/// </summary>
	void Awake ()
    {
        // Fetches this same component; it is handed to the door trigger in Activate.
        roomScript = GetComponent<RoomScript>();
        alive = false;

        //Create Door Triggers
        switch (type)
        {
            case (int)RoomType.CubesNormal:
                // Seven local positions: the centre at index 0, then six around it;
                // GetTriggerPosition relies on index 0 being the centre for this type.
                doorTriggerPositions = new Vector3[7] { new Vector3(0f, 1.3f, 0f),
                                                        new Vector3(0f, 1.3f, 2.40f),
                                                        new Vector3(2.10f, 1.3f, 1.25f),
                                                        new Vector3(2.10f, 1.3f, -1.25f),
                                                        new Vector3(0f, 1.3f, -2.40f),
                                                        new Vector3(-2.10f, 1.3f, -1.25f),
                                                        new Vector3(-2.10f, 1.3f, 1.25f)};
                break;
            case 2:
                doorTriggerPositions = new Vector3[7] { new Vector3(0f, 1.85f, 0f),
                                                        new Vector3(1.05f, 1.6f, 1.90f),
                                                        new Vector3(2.20f, 1.6f, 0f),
                                                        new Vector3(1.05f, 1.6f, -1.90f),
                                                        new Vector3(-1.05f, 1.6f, -1.90f),
                                                        new Vector3(-2.20f, 1.6f, 0f),
                                                        new Vector3(-1.05f, 1.6f, 1.90f)};
                break;
            case 3:
                doorTriggerPositions = new Vector3[6] { new Vector3(0f, 1.3f, 2.17f),
                                                        new Vector3(1.9f, 1.3f, 1.14f),
                                                        new Vector3(1.9f, 1.3f, -1.05f),
                                                        new Vector3(0f, 1.3f, -2.17f),
                                                        new Vector3(-1.9f, 1.3f, -1.05f),
                                                        new Vector3(-1.9f, 1.3f, 1.14f)};
                break;
            case (int)RoomType.FloorCubes:
                doorTriggerPositions = new Vector3[6] { new Vector3(1.05f, 1.3f, 1.90f),
                                                        new Vector3(2.20f, 1.3f, 0f),
                                                        new Vector3(1.05f, 1.3f, -1.90f),
                                                        new Vector3(-1.05f, 1.3f, -1.90f),
                                                        new Vector3(-2.20f, 1.3f, 0f),
                                                        new Vector3(-1.05f, 1.3f, 1.90f)};
                break;
            case 5:
            // Both labels share one six-position table with no centre entry.
            case (int)RoomType.FloorCubesBackAndFront:
                doorTriggerPositions = new Vector3[6] { new Vector3(0f, 1.3f, 2.40f),
                                                        new Vector3(2.10f, 1.3f, 1.25f),
                                                        new Vector3(2.10f, 1.3f, -1.25f),
                                                        new Vector3(0f, 1.3f, -2.40f),
                                                        new Vector3(-2.10f, 1.3f, -1.25f),
                                                        new Vector3(-2.10f, 1.3f, 1.25f)};
                break;
            case (int)RoomType.FloorPattern:
                // A single centre position, so every random pick returns it.
                doorTriggerPositions = new Vector3[1] { new Vector3(0f, 1.3f, 0f) };
                break;
            case 7:
                doorTriggerPositions = new Vector3[6] { new Vector3(1.05f, 1.6f, 1.80f), 
                                                        new Vector3(2.0f, 1.6f, 0f),
                                                        new Vector3(1.05f, 1.6f, -1.80f),
                                                        new Vector3(-1.05f, 1.6f, -1.80f),
                                                        new Vector3(-2.0f, 1.6f, 0f),
                                                        new Vector3(-1.05f, 1.6f, 1.80f)};
                break;
        }
	}

    void Start()
    {
        // Start runs after every Awake in the scene, so the game manager can be read here.
        tweenOutY = Manager.instance.gameManager.getDeactivateLimit() - 20;
    }


    /// <summary>
    /// Prepares a pooled room for endless play. _amountTriggers is the number of door-trigger
    /// touches needed for OnPlayerActivatedDoor, yet at most one trigger object is placed; with 0
    /// none is placed and the door event cannot fire. _cubePattern builds obstacles only in
    /// CubesNormal rooms.
    /// </summary>
    public void Activate(int _amountTriggers, int _cubePattern)
    {
        GameObject tempDoorTrigger;
        DoorTriggerScript tempDoorTriggerScript;

        // Cleared so a rotating pattern from the last use does not start the shooter;
        // CreateCubePattern sets it again when needed.
        activateCubePhysics = false;

        //Setup room
        floorTriggerHit = false;
        floorTriggersLeft = _amountTriggers;
        // Removes any rotation left on the container by a rotating pattern before new cubes are
        // parented to it.
        cubeContainer.transform.rotation = Quaternion.Euler(Vector3.zero);
        // Drops the cubes of the last use; CreateCubePattern fills the array anew.
        Cubes = null;

        //Floor mesh renderer
        if ((type == (int)RoomType.FloorCubes || type == (int)RoomType.FloorPattern || type == (int)RoomType.FloorCubesBackAndFront) && arrayFloorParts.Length > 0) //Room 4,6,8 (floor parts)
        {
            //Floors parts mesh renderer
            for (int i = 0; i < arrayFloorParts.Length; i++)
            {
                // Floor-part rooms show and enable collision on every part; the whole-floor mesh
                // is switched on only for FloorPattern.
                arrayFloorPartsMeshRenderers[i].enabled = arrayFloorPartsMeshColliders[i].enabled = true;
            }

            //Floor collider
            if (type == (int)RoomType.FloorPattern) //All floor under
            {
                FloorMeshRenderer.enabled = FloorMeshCollider.enabled = true;
            }
        }else { //Normal floor
            // Also reached by floor-part types whose part array is empty.
            FloorMeshRenderer.enabled = FloorMeshCollider.enabled = true;
        }


        //Spikes
        if (type == (int)RoomType.CubesNormal) //Room 1 (spikes)
        {
            if ( _cubePattern > 0 )
            {
                CreateCubePattern( _cubePattern );
            }
        }


        //Door triggers
        if (_amountTriggers > 0)
        {
            // The trigger comes from the pool and is reset to the origin before being parented and
            // given its local position.
            tempDoorTrigger = Manager.instance.poolManager.getDoorTrigger();
            tempDoorTriggerScript = tempDoorTrigger.GetComponent<DoorTriggerScript>();
            tempDoorTrigger.transform.position = Vector3.zero;
            tempDoorTriggerScript.Activate(roomScript);
            // Parenting to the room is what lets Deactivate find the trigger among its children
            // later.
            tempDoorTrigger.transform.parent = transform;

            if (type == (int)RoomType.CubesNormal) //Room 1 (spikes)
            {
                // With any of the rotating-cube patterns the trigger is kept off the centre entry,
                // index 0; other patterns may use any entry.
                if (       _cubePattern == (int)RoomCubePattern.LazersRotatingCube12
                        || _cubePattern == (int)RoomCubePattern.LazersRotatingCube
                        || _cubePattern == (int)RoomCubePattern.LazersRotatingCube13
                        || _cubePattern == (int)RoomCubePattern.LazersRotatingCube14
                        || _cubePattern == (int)RoomCubePattern.LazersRotatingCube15 )
                {
                    tempDoorTrigger.transform.localPosition = GetTriggerPosition(false);
                }
                else
                {
                    tempDoorTrigger.transform.localPosition = GetTriggerPosition(true);
                }
            }
            else
            {
                tempDoorTrigger.transform.localPosition = GetTriggerPosition(true);
            }
        }


        // Marks the room live so player touches count.
        alive = true;
    }

    /// <summary>
    /// Level-mode reset: restores the floor as Activate does but places no door trigger, builds no
    /// pattern and leaves alive unchanged; OnActivateLevel does the rest.
    /// </summary>
    public void ActivateForLevel()
    {
        activateCubePhysics = false;

        //Setup room
        floorTriggerHit = false;
        Cubes = null;

        //Floor mesh renderer
        if ((type == (int)RoomType.FloorCubes || type == (int)RoomType.FloorPattern || type == (int)RoomType.FloorCubesBackAndFront) && arrayFloorParts.Length > 0) //Room 4,6,8 (floor parts)
        {
            //Floors parts mesh renderer
            for (int i = 0; i < arrayFloorParts.Length; i++)
            {
                arrayFloorPartsMeshRenderers[i].enabled = arrayFloorPartsMeshColliders[i].enabled = true;
            }

            //Floor collider
            if (type == (int)RoomType.FloorPattern) //All floor under
            {
                FloorMeshRenderer.enabled = FloorMeshCollider.enabled = true;
            }
        }
        else
        { //Normal floor
            FloorMeshRenderer.enabled = FloorMeshCollider.enabled = true;
        }
    }

	/// <summary>
	/// Tears the room down and hands it back to the pool: stops tweens and floor animation,
	/// deactivates its cubes and its door or goal triggers, then detaches it. Reached from
	/// TweenOutFinished and waitBeforeDeactivate.
	/// </summary>
	public void Deactivate ()
    {
		// Cleared first so the later alive checks in the coroutines stop acting on this room.
		alive			= false;

        //Animations options
        if ( animationPosition || animationRotation || animationScale )
        {
            LeanTween.cancel( gameObject );
            // The flags are cleared on the pooled object, so its next level activation plays these
            // animations only if they are set again.
            animationScale = animationRotation = animationPosition = false;
        }

        //Tween cubes container out
        if ( LeanTween.isTweening( cubeContainer ) )
        {
            // Stops the endless spin of a rotating pattern.
            LeanTween.cancel( cubeContainer );
        }

        //Cancel floor animations
        if ( animatingFloor )
		{
			StopFloorAnimations();
		}

        //Deactivate cubes
        List<Transform> cubeList = new List<Transform>(cubeContainer.transform.childCount);
        // Children are copied to a list first so changes to the hierarchy made by each Deactivate
        // cannot upset the enumeration.
        foreach (Transform child in cubeContainer.transform)
        {
            cubeList.Add(child);
        }
        foreach (Transform cube in cubeList)
        {
            // Each child of the container must carry a CubeScript, or this call throws.
            CubeScript tempCubeScript = cube.GetComponent<CubeScript>();
            tempCubeScript.Deactivate();
        }

        //Find children to deactivate
        List<Transform> childList = new List<Transform>(transform.childCount);
        foreach (Transform child in transform)
        {
            // Only children on layers 15 and 17 are gathered; the tag checks below then pick door
            // triggers and goals.
            if (child.gameObject.layer == 15 || child.gameObject.layer == 17)
            {
                childList.Add(child);
            }
        }

        //Deactivate door/goal triggers
        foreach (Transform child in childList)
        {
            // Layer and tag must both match; other children on these layers stay attached.
            if (child.gameObject.layer == 15 && child.gameObject.tag == "DoorTrigger")
            {
                DoorTriggerScript tempDoorTriggerScript = child.GetComponent<DoorTriggerScript>();
                tempDoorTriggerScript.Deactivate();
            }
            else if (child.gameObject.layer == 17 && child.gameObject.tag == "Goal")
            {
                GoalTriggerScript tempDoorTriggerScript = child.GetComponent<GoalTriggerScript>();
                tempDoorTriggerScript.Deactivate();
            }
        }


        Cubes = null;

        //Return Object
        transform.parent = null;
        // TweenInFinished marks the room static, so the flag is cleared before the object goes
        // back to the pool.
        if (gameObject.isStatic)
        {
            gameObject.isStatic = false;
        }
        Manager.instance.poolManager.returnObject(type, gameObject);
    }


    /// <summary>
    /// Chooses a local door-trigger position from the table Awake built. Example: in a CubesNormal
    /// room with index 1 the centre entry is returned whatever _centerOk says.
    /// </summary>
    public Vector3 GetTriggerPosition(bool _centerOk)
    {
        Vector3 position = Vector3.zero;

        if (type == (int)RoomType.CubesNormal && index == 1)
        {
            position = doorTriggerPositions[0];
        }
        else if (type == (int)RoomType.CubesNormal && _centerOk == false)
        {
            // Random.Range with int arguments excludes the upper bound. With the seven positions
            // of this type this picks 1 to 6 and skips the centre at 0.
            position = doorTriggerPositions[UnityEngine.Random.Range(1, doorTriggerPositions.Length)];
        }
        else
        {
            // Picks from index 0 up to Length-1, because the int upper bound of Random.Range is
            // exclusive.
            position = doorTriggerPositions[UnityEngine.Random.Range(0, doorTriggerPositions.Length)];
        }

        return position;
    }


    /// <summary>
    /// Takes a cube from the pool, makes it kinematic with gravity off so it holds its place, and
    /// parents it to the container at the given local position with no local rotation.
    /// </summary>
    GameObject GetPatternCube( Vector3 _position )
    {
        GameObject go = Manager.instance.poolManager.getCube1();

        go.GetComponent<Rigidbody>().useGravity = false;
        go.GetComponent<Rigidbody>().isKinematic = true;
        
        // Parented to the container, so the container's spin carries the cube and Deactivate later
        // finds it.
        go.transform.parent = cubeContainer.transform;
        go.transform.localPosition = _position;
        go.transform.localRotation = Quaternion.identity;

        return go;
    }


    /// <summary>
    /// Builds the obstacle cubes for a pattern id and stores them in Cubes; an id that matches no
    /// branch leaves Cubes as it was. The first argument to SetPatternAndAnimate differs per
    /// pattern and the second is given per cube.
    /// </summary>
    void CreateCubePattern(int _pattern)
    {
        // Local y of the pattern cubes placed through GetPatternCube.
        float height = 0.431f;

        if (_pattern == (int)RoomCubePattern.Spikes48percent) //Spikes 48%
        {
            Cubes = new GameObject[1];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height, 2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(1, 1); //Animate
            Cubes[0] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.Spikes ) //Spikes 100%
        {
            Cubes = new GameObject[1];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height, 2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(2, 1); //Animate
            Cubes[0] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.SpikesUpDown ) //Spikes 100% (up/down)
        {
            // The two cubes sit at opposite ends, z 2.40 and -2.40, and get different second
            // arguments.
            Cubes = new GameObject[2];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height,  2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(3, 1); //Animate
            Cubes[0] = tempCube;

            tempCube = GetPatternCube( new Vector3(0f, height, -2.40f) );
            tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(3, 4); //Animate
            Cubes[1] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.SpikesUpDown2 ) //Spikes 100% (up-up/down-down)
        {
            Cubes = new GameObject[2];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height,  2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(4, 1); //Animate
            Cubes[0] = tempCube;

            tempCube = GetPatternCube( new Vector3(0f, height, -2.40f) );
            tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(4, 4); //Animate
            Cubes[1] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.Lazers ) //Lazer (once)
        {
            Cubes = new GameObject[1];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height,  2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(5, 1); //Animate
            Cubes[0] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.LazersLoop ) //Lazer (loop)
        {
            Cubes = new GameObject[1];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height,  2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(6, 1); //Animate
            Cubes[0] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.LazersMiddle ) //Lazer (middle)
        {
            Cubes = new GameObject[1];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height, -2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(7, 1); //Animate
            Cubes[0] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.LazersMiddleLoop ) //Lazer (middle, loop)
        {
            Cubes = new GameObject[1];

            GameObject tempCube = GetPatternCube( new Vector3(0f, height, -2.40f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(8, 1); //Animate
            Cubes[0] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.LazersStaircase ) //Lazer (2 moving lazers up/down)
        {
            Cubes = new GameObject[2];

            // Diagonal pair: the second cube mirrors the first through the container origin.
            GameObject tempCube = GetPatternCube( new Vector3( 2.07f, height,  1.2f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(9, 1); //Animate
            Cubes[0] = tempCube;

            tempCube = GetPatternCube( new Vector3(-2.07f, height, -1.2f) );
            tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(9, 3); //Animate
            Cubes[1] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.LazersStaircase2 ) //Lazer (2 moving lazers down/up)
        {
            Cubes = new GameObject[2];

            GameObject tempCube = GetPatternCube( new Vector3( 2.07f, height,  1.2f) );
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(10, 1); //Animate
            Cubes[0] = tempCube;

            tempCube = GetPatternCube( new Vector3(-2.07f, height, -1.2f) );
            tempCubeScript = tempCube.GetComponent<CubeScript>();
            tempCubeScript.SetPatternAndAnimate(10, 3); //Animate
            Cubes[1] = tempCube;
        }
        else if (_pattern == (int)RoomCubePattern.LazersRotatingCube ) //Rotating lazers from rotating cube
        {
            // The only pattern that arms cubeShooter.
            activateCubePhysics = true;

            // Six slots; cubeShooter pairs slot i with slot i+3, wrapping at 6.
            Cubes = new GameObject[6];

            GameObject tempCube = Manager.instance.poolManager.getCube2();
            tempCube.GetComponent<MeshRenderer>().enabled = true;
            tempCube.transform.parent = cubeContainer.transform;
            tempCube.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            // Yaw angles 60 degrees apart, in slot order 30, 90, 150, -150, -90, -30, so slot i
            // and slot i+3 face opposite ways; slot 0 at 30 and slot 3 at -150 differ by 180.
            tempCube.transform.rotation = Quaternion.Euler(new Vector3(0f, 30f, 0f));
            // Scale is set explicitly rather than taken from the pooled object.
            tempCube.transform.localScale = Vector3.one;
            Cubes[0] = tempCube;

            tempCube = Manager.instance.poolManager.getCube2();
            tempCube.GetComponent<MeshRenderer>().enabled = true;
            tempCube.transform.parent = cubeContainer.transform;
            tempCube.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            tempCube.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            tempCube.transform.localScale = Vector3.one;
            Cubes[1] = tempCube;
			
            tempCube = Manager.instance.poolManager.getCube2();
            tempCube.GetComponent<MeshRenderer>().enabled = true;
            tempCube.transform.parent = cubeContainer.transform;
            tempCube.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            tempCube.transform.rotation = Quaternion.Euler(new Vector3(0f, 150f, 0f));
            tempCube.transform.localScale = Vector3.one;
            Cubes[2] = tempCube;
			
            tempCube = Manager.instance.poolManager.getCube2();
            tempCube.GetComponent<MeshRenderer>().enabled = true;
            tempCube.transform.parent = cubeContainer.transform;
            tempCube.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            tempCube.transform.rotation = Quaternion.Euler(new Vector3(0f, -150f, 0f));
            tempCube.transform.localScale = Vector3.one;
            Cubes[3] = tempCube;
			
            tempCube = Manager.instance.poolManager.getCube2();
            tempCube.GetComponent<MeshRenderer>().enabled = true;
            tempCube.transform.parent = cubeContainer.transform;
            tempCube.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            tempCube.transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
            tempCube.transform.localScale = Vector3.one;
            Cubes[4] = tempCube;
			
            tempCube = Manager.instance.poolManager.getCube2();
            tempCube.GetComponent<MeshRenderer>().enabled = true;
            tempCube.transform.parent = cubeContainer.transform;
            tempCube.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            tempCube.transform.rotation = Quaternion.Euler(new Vector3(0f, -30f, 0f));
            tempCube.transform.localScale = Vector3.one;
            Cubes[5] = tempCube;
			

            // Picks the spin sign with roughly even odds: a draw in -1 to 1 that is zero or more
            // gives +360, otherwise -360.
            float rot = UnityEngine.Random.Range(-1f,1f) >= 0f ? 360f : -360f;
            // One full turn every 2 seconds, linear, and setRepeat(-1) repeats it without end
            // until Deactivate cancels tweens on the container.
            LeanTween.rotateAroundLocal(cubeContainer, Vector3.up,rot, 2f)
                .setEase(LeanTweenType.linear)
				.setRepeat(-1);


            // Sound plays only when the audio manager reports it on. An existing audio object is
            // replayed; if the reference no longer yields one, a new one is started and kept.
            if (Manager.instance.audioManager.GetSound())
            {
                if (soundWallRotate == null)
                {
                    soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                }
                else
                {
                    if (soundWallRotate.Get() != null)
                    {
                        soundWallRotate.Get().Play();
                    }
                    else
                    {
                        soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                    }
                }
            }
        }
        else if (_pattern == (int)RoomCubePattern.LazersRotatingCube12 ||
                  _pattern == (int)RoomCubePattern.LazersRotatingCube13 ||
                  _pattern == (int)RoomCubePattern.LazersRotatingCube14 ||
                  _pattern == (int)RoomCubePattern.LazersRotatingCube15 ) //Rotating cube + wall
        {
            // One pooled object holds the cube and its walls; the four variants differ only in
            // wall count and spin direction.
            Cubes = new GameObject[1];

            GameObject tempCube = Manager.instance.poolManager.getCubeAndWall1();

            tempCube.transform.parent = cubeContainer.transform;
            tempCube.transform.localPosition = new Vector3( 0f, 0.40f, 0f ); 
            tempCube.transform.localRotation = Quaternion.identity;

            Cubes[0] = tempCube;

            //Define secondary wall
            CubeScript tempCubeScript = tempCube.GetComponent<CubeScript>();
            // Variants 12 and 13 show one wall, 14 and 15 both.
            if ( _pattern == (int)RoomCubePattern.LazersRotatingCube12 || _pattern == (int)RoomCubePattern.LazersRotatingCube13) 
            {
                tempCubeScript.wall1.SetActive( true );
                tempCubeScript.wall2.SetActive( false );
            } else{
                tempCubeScript.wall1.SetActive( true );
                tempCubeScript.wall2.SetActive( true );
            }

            //Cube rotation animation
            float duration = Manager.instance.gameManager.GetCubeRotationDuration();
            // Variants 12 and 14 spin in the positive direction, 13 and 15 in the negative; the
            // period comes from the game manager instead of the fixed 2 seconds used above.
            float dir = (_pattern == (int)RoomCubePattern.LazersRotatingCube12 || _pattern == (int)RoomCubePattern.LazersRotatingCube14) ? 360f : -360f;
            LeanTween.rotateAroundLocal(cubeContainer, Vector3.up, dir, duration)
                .setEase(LeanTweenType.linear)
                .setRepeat(-1);


            if (Manager.instance.audioManager.GetSound())
            {
                if (soundWallRotate == null)
                {
                    soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                }
                else
                {
                    if (soundWallRotate.Get() != null)
                    {
                        soundWallRotate.Get().Play();
                    }
                    else
                    {
                        soundWallRotate = new PoolableReference<AudioObject>(AudioController.Play("CubeRotate", transform));
                    }
                }
            }
        }
    }


    //FLOOR

    void SetFloorPattern()
    {
        // Random.Range(0,6) gives 0 to 5. Only part n stays visible, colliding and active; every
        // other part is switched off. With fewer than six parts, n can lie past every index and
        // all parts are hidden.
        int n = UnityEngine.Random.Range(0,6);
		for ( int i = 0; i < arrayFloorParts.Length; i ++ )
		{
            if ( i == n )
            {
                arrayFloorPartsMeshRenderers[i].enabled = arrayFloorPartsMeshColliders[i].enabled = true;
                arrayFloorParts[i].SetActive( true );
            }else {
                arrayFloorPartsMeshRenderers[i].enabled = arrayFloorPartsMeshColliders[i].enabled = false;
                arrayFloorParts[i].SetActive( false );
            }
		}
    }


	/// <summary>
	/// Starts a floor animation mode and marks the floor animating so Deactivate will stop it. Mode
	/// 1 tweens the parts up and down, modes 2 and 3 run the FloorAnimationStep coroutine; any
	/// other value only sets the flag.
	/// </summary>
	void StartFloorAnimation( int _pattern )
	{
		animatingFloor = true;

        //Leantween floor animation
        if ( _pattern == 1 )
		{
			// Even parts rise from -0.35 to 0.35 while odd parts fall from 0.35 to -0.35, so
			// neighbours move in opposite phase.
			float floorStart1 = -0.35f;
			float floorEnd1 = 0.35f;
            

            float floorStart2 = 0.35f;
            float floorEnd2 = -0.35f;

            float floorEaseTime = 0.5f;


			arrayFloorParts[0].transform.localPosition = new Vector3( arrayFloorParts[0].transform.localPosition.x, floorStart1, arrayFloorParts[0].transform.localPosition.z );
			// Each part's y is set first so the ping-pong starts from its low or high end; x and z
			// are kept.
			LeanTween.moveLocalY( arrayFloorParts[0], floorEnd1, floorEaseTime ).setEase( LeanTweenType.easeInOutBack ).setRepeat( -1 ).setLoopPingPong();
			arrayFloorParts[2].transform.localPosition = new Vector3( arrayFloorParts[2].transform.localPosition.x, floorStart1, arrayFloorParts[2].transform.localPosition.z );
			LeanTween.moveLocalY( arrayFloorParts[2], floorEnd1, floorEaseTime ).setEase( LeanTweenType.easeInOutBack ).setRepeat( -1 ).setLoopPingPong();
			arrayFloorParts[4].transform.localPosition = new Vector3( arrayFloorParts[4].transform.localPosition.x, floorStart1, arrayFloorParts[4].transform.localPosition.z );
			LeanTween.moveLocalY( arrayFloorParts[4], floorEnd1, floorEaseTime ).setEase( LeanTweenType.easeInOutBack ).setRepeat( -1 ).setLoopPingPong();

			arrayFloorParts[1].transform.localPosition = new Vector3( arrayFloorParts[1].transform.localPosition.x, floorStart2, arrayFloorParts[1].transform.localPosition.z );
			LeanTween.moveLocalY( arrayFloorParts[1], floorEnd2, floorEaseTime ).setEase( LeanTweenType.easeInOutBack ).setRepeat( -1 ).setLoopPingPong();
			arrayFloorParts[3].transform.localPosition = new Vector3( arrayFloorParts[3].transform.localPosition.x, floorStart2, arrayFloorParts[3].transform.localPosition.z );
			LeanTween.moveLocalY( arrayFloorParts[3], floorEnd2, floorEaseTime ).setEase( LeanTweenType.easeInOutBack ).setRepeat( -1 ).setLoopPingPong();
			arrayFloorParts[5].transform.localPosition = new Vector3( arrayFloorParts[5].transform.localPosition.x, floorStart2, arrayFloorParts[5].transform.localPosition.z );
			LeanTween.moveLocalY( arrayFloorParts[5], floorEnd2, floorEaseTime ).setEase( LeanTweenType.easeInOutBack ).setRepeat( -1 ).setLoopPingPong();
		}
        else if(_pattern == 2 ) //3 parts
        {
            // Three pairs, so animatingFloorParts is 2.
            animatingFloorWithCoroutine = true;
            animatingFloorParts = 2;

            // Started by name so StopCoroutine("FloorAnimationStep") in StopFloorAnimations can
            // stop it.
            StartCoroutine("FloorAnimationStep");
        }
        else if (_pattern == 3 ) //6 parts
        {
            animatingFloorWithCoroutine = true;
            animatingFloorParts = 1;

            StartCoroutine("FloorAnimationStep");
        }
	}

	/// <summary>
	/// Loops without end, hiding floor parts in turn: in mode 1 one part of six, in mode 2 one pair
	/// of three. It ends when animatingFloorWithCoroutine is cleared or the coroutine is stopped.
	/// </summary>
	IEnumerator FloorAnimationStep ()
	{
        int step = 0;
		bool running = true;
        
        bool reversed = false;

        // Mode 2 keeps this step duration; mode 1 replaces it with the second step duration.
        float time = Manager.instance.gameManager.GetFloorAnimationStepDuration();
        if (animatingFloorParts == 1 ) //6 parts
        {
            time = Manager.instance.gameManager.GetFloorAnimationStep2Duration();

            //Animate floor backwards?
            reversed = UnityEngine.Random.value >= 0.5f;

            // Reversed runs start at the last part, giving the order 5, 4, 3, 2, 1, 0, then 5
            // again.
            if ( reversed)
            {
                step = 5;
            }
        }

        while ( running )
		{
            // Checked on entry and after each wait, so clearing the flag ends the loop even
            // without StopCoroutine.
            if(animatingFloorWithCoroutine == false){yield break;}

			if ( animatingFloorParts == 1 )
			{
				// The part whose index equals step is hidden and every other part shown; the step
				// range 0 to 5 matches six parts.
				for ( int i = 0; i < arrayFloorParts.Length; i ++ )
				{
					if ( step == i )
					{
						arrayFloorParts[i].SetActive( false );
					}else{
						arrayFloorParts[i].SetActive( true );
					}
				}
			}
			else if ( animatingFloorParts == 2 )
			{
				// Step 0 hides parts 0 and 1, step 1 hides 2 and 3, any other step hides 4 and 5;
				// this mode needs at least six parts.
				if ( step == 0 )
				{
					arrayFloorParts[0].SetActive( false );
					arrayFloorParts[1].SetActive( false );
					arrayFloorParts[2].SetActive( true );
					arrayFloorParts[3].SetActive( true );
					arrayFloorParts[4].SetActive( true );
					arrayFloorParts[5].SetActive( true );
				}
				else if ( step == 1 )
				{
					arrayFloorParts[2].SetActive( false );
					arrayFloorParts[3].SetActive( false );
					arrayFloorParts[0].SetActive( true );
					arrayFloorParts[1].SetActive( true );
					arrayFloorParts[4].SetActive( true );
					arrayFloorParts[5].SetActive( true );
				}
				else
				{
					arrayFloorParts[4].SetActive( false );
					arrayFloorParts[5].SetActive( false );
					arrayFloorParts[0].SetActive( true );
					arrayFloorParts[1].SetActive( true );
					arrayFloorParts[2].SetActive( true );
					arrayFloorParts[3].SetActive( true );
				}
			}

            yield return new WaitForSeconds( time );

            if(animatingFloorWithCoroutine == false){yield break;}
			
            //Increment step
            if (reversed) { step--; } else { step++; }


            //Check limit
            if ( animatingFloorParts == 1 ) //6 parts
            {
                // Wraps at the ends: forward goes from 5 back to 0, reversed from 0 back to 5.
                if (reversed == false && step >= 6)
                {
                    step = 0;
                }else if ( reversed && step < 0)
                {
                    step = 5;
                }
            }
            else if ( animatingFloorParts == 2 ) //3 parts
			{
				// Mode 2 only moves forward, cycling 0, 1, 2.
				if ( step >= 3 )
				{
					step = 0;
				}
			}
    	}
	}

	/// <summary>
	/// Stops both kinds of floor animation and returns every part to its local origin and to
	/// active, so the pooled room starts with a whole, level floor.
	/// </summary>
	void StopFloorAnimations()
	{
		if ( animatingFloorWithCoroutine )
		{
			StopCoroutine("FloorAnimationStep");
		}

		for ( int i = 0; i < arrayFloorParts.Length; i ++ )
		{
			if ( LeanTween.isTweening( arrayFloorParts[i] ) )
			{
				LeanTween.cancel( arrayFloorParts[i] );
			}

			// Position is reset because mode 1 tweens leave parts at whatever y they reached.
			arrayFloorParts[i].transform.localPosition = Vector3.zero;
            arrayFloorParts[i].SetActive( true );
		}

		animatingFloor = animatingFloorWithCoroutine = false;
	}




    /// <summary>
    /// Moves the room to y tweenInY over animationTime, keeping x and z, after starting the floor
    /// behaviour for floor-part types. The static flag is cleared first so the room can move, and
    /// completion calls TweenInFinished.
    /// </summary>
    public void TweenIn () 
	{
        //Movement
        gameObject.isStatic = false;

        // FloorPattern gets a single random part through SetFloorPattern instead of an animation.
        if ( type == (int)RoomType.FloorCubes ) //Room 4 (floor parts)
		{
			StartFloorAnimation( 2 );
		}else if ( type == (int)RoomType.FloorPattern ) { //Room 6 (floor parts random)
			SetFloorPattern();
		}else if ( type == (int)RoomType.FloorCubesBackAndFront ) { //Room 8 (floor parts)
			StartFloorAnimation( 3 );
		}

		Vector3 newPosition = new Vector3(transform.position.x, tweenInY, transform.position.z);
		LeanTween.move(gameObject, newPosition, animationTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(TweenInFinished);

        //Event
        if (OnRoomTweenIn != null) { OnRoomTweenIn(newPosition); }
    }

    /// <summary>
    /// Runs when the move-in ends: marks the room static, activates each non-null pattern cube, and
    /// starts cubeShooter if the rotating pattern armed it.
    /// </summary>
    void TweenInFinished()
    {
        //Movement
        gameObject.isStatic = true;


        //Activate cubes colliders
        if (Cubes != null && Cubes.Length > 0)
        {
            for (int i = 0; i < Cubes.Length; i++)
            {
                if (Cubes[i] != null)
                {
                    CubeScript tempCube = Cubes[i].GetComponent<CubeScript>();
                    tempCube.Activate();
                }
            }
        }
        
        //Spawn shooting cubes, start cubeShooter
        if(activateCubePhysics)
        {
            // Started by name so TweenOut can stop it with StopCoroutine("cubeShooter").
            StartCoroutine("cubeShooter");
        }
    }


    /// <summary>
    /// Fires three rounds from the six rotating cubes. Each round picks a slot, or a slot and its
    /// opposite, waits 1 s, hides them for 0.1 s as a warning, waits 0.4 s more, then shoots; three
    /// rounds take about 4.5 s.
    /// </summary>
    IEnumerator cubeShooter()
    {
        int roomsActivated = Manager.instance.gameManager.GetRoomsActivated();
        shooting = true;

        //Setup
        int cubeAmount = 1; //how many cubes to shoot at the same time

        // Two cubes per round are chosen with 50% odds before 20 rooms have been activated and 75%
        // from then on; the choice holds for all three rounds.
        if (roomsActivated < 20)
        {
            if (UnityEngine.Random.value < 0.5f) { cubeAmount = 2; }
        }
        else
        {
            if (UnityEngine.Random.value < 0.75f) { cubeAmount = 2; }
        }

        // selectedCube2 stays -1 in one-cube mode, and the checks below use that to skip the
        // second cube.
        int selectedCube1 = -1;
        int selectedCube2 = -1;
        MeshRenderer cube1MeshRenderer = null;
        MeshRenderer cube2MeshRenderer = null;

        for (int i = 0; i < 3; i++)
        {
            // 0 to 5, since the int upper bound is exclusive.
            selectedCube1 = UnityEngine.Random.Range(0, 6);

            if (cubeAmount == 2)
            {
                // Pairs each slot with the one three ahead, wrapping at 6, which faces the
                // opposite way. Example: slot 1 pairs with slot 4.
                switch (selectedCube1)
                {
                    case 0: selectedCube2 = 3; break;
                    case 1: selectedCube2 = 4; break;
                    case 2: selectedCube2 = 5; break;
                    case 3: selectedCube2 = 0; break;
                    case 4: selectedCube2 = 1; break;
                    case 5: selectedCube2 = 2; break;
                }
            }

            // Renderers are fetched from the current slots, which ShootCube may have refilled in
            // an earlier round.
            cube1MeshRenderer = Cubes[selectedCube1].GetComponent<MeshRenderer>();
            if (selectedCube2 >= 0) { cube2MeshRenderer = Cubes[selectedCube2].GetComponent<MeshRenderer>(); }

            yield return new WaitForSeconds(1f);
            cube1MeshRenderer.enabled = false;
            if (selectedCube2 >= 0) { cube2MeshRenderer.enabled = false; }

            yield return new WaitForSeconds(0.1f);
            cube1MeshRenderer.enabled = true;
            if (selectedCube2 >= 0) { cube2MeshRenderer.enabled = true; }

            yield return new WaitForSeconds(0.4f);

            // ShootCube swaps a fresh cube into the slot, so a later round may pick the same slot
            // again.
            ShootCube(selectedCube1);
            if (selectedCube2 >= 0) { ShootCube(selectedCube2); }
        }
        shooting = false;
    }


    /// <summary>
    /// Launches the cube in a slot and refills it. The cube leaves the container for the game
    /// manager's cube group, becomes a dynamic body with gravity and gets an impulse of 40 along
    /// its back, -forward. A new pooled cube takes the old local position and world rotation and
    /// grows from zero width to full scale in 0.5 s.
    /// </summary>
    void ShootCube(int currentCube)
    {
        if(Cubes[currentCube] != null)
        {
            //Shoot cube
            Rigidbody cubeRigid = Cubes[currentCube].transform.GetComponent<Rigidbody>();

            // Captured before reparenting, because localPosition is relative to the new parent
            // afterwards.
            Vector3 position = Cubes[currentCube].transform.localPosition;
            Quaternion rotation = Cubes[currentCube].transform.rotation;

            // Reparented so the shot cube no longer turns with the spinning container.
            Cubes[currentCube].transform.parent = Manager.instance.gameManager.groupCubes.transform;
            cubeRigid.isKinematic = false;
            cubeRigid.useGravity = true;
            cubeRigid.detectCollisions = true;
            cubeRigid.AddForce(-Cubes[currentCube].transform.forward * 40f, ForceMode.Impulse);

            cubeRigid.WakeUp();

            if (OnCubeShot != null) { OnCubeShot(Cubes[currentCube].transform.position); }


            //New cube
            GameObject newCube = Manager.instance.poolManager.getCube2();
            CubeScript tempCubeScript = newCube.GetComponent<CubeScript>();
            tempCubeScript.Activate();

            newCube.transform.parent = cubeContainer.transform;
            newCube.transform.localPosition = position;
            newCube.transform.rotation = rotation;

            // x scale starts at 0 so the replacement appears to grow into place.
            newCube.transform.localScale = new Vector3(0f, 1f, 1f);
            Cubes[currentCube] = newCube;
            LeanTween.scale(newCube, Vector3.one, 0.5f);
        }
    }


    /// <summary>
    /// Sends the room down to tweenOutY and, on completion, through Deactivate; it does nothing
    /// unless alive. The death timer and the shooter are stopped first, and only colliders are
    /// switched off, so the floor stays visible while the room moves down.
    /// </summary>
    public void TweenOut()
    {
        if (alive)
        {
            //Movement
            if (gameObject.isStatic)
            {
                // Cleared as in TweenIn before the room is moved.
                gameObject.isStatic = false;
            }

            //Stop timer
            if (timerRunning)
            {
                StopCoroutine("RoomDeathTimer");
                timerRunning = false;
            }

            //Stop cube shooter
            if (shooting)
            {
                StopCoroutine("cubeShooter");
                shooting = false;
            }

            if ((type == (int)RoomType.FloorCubes || type == (int)RoomType.FloorPattern || type == (int)RoomType.FloorCubesBackAndFront) && arrayFloorParts.Length > 0) //Room 4,6,8 (floor parts)
            {
                //Floors parts mesh renderer
                for (int i = 0; i < arrayFloorParts.Length; i++)
                {
                    arrayFloorPartsMeshColliders[i].enabled = false;
                }
            }
            else
            { //Normal floor
                FloorMeshCollider.enabled = false;
            }

            Vector3 newPosition = new Vector3(transform.position.x, tweenOutY, transform.position.z);
            LeanTween.move(gameObject, newPosition, animationTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(TweenOutFinished);

            //Event
            if (OnRoomTweenOut != null) { OnRoomTweenOut(transform.position); }
        }
    }

    /// <summary>
    /// Completion callback of the move-out tween.
    /// </summary>
    void TweenOutFinished()
    {
        Deactivate();
    }

    /// <summary>
    /// Deactivates after 0.25 s, but only if the room is still alive both before and after the
    /// wait, so a Deactivate that ran meanwhile is not repeated.
    /// </summary>
    IEnumerator waitBeforeDeactivate()
    {
        if (alive) { yield return new WaitForSeconds(0.25f); } 
        if (alive) { Deactivate(); }
    }


    //PUBLIC GET/SET
    public int ReturnType()
    {
        return type;
    }

    //PUBLIC SET
    public void SetIndex(int _index)
    {
        index = _index;
    }

    /// <summary>
    /// The first call per activation while alive raises OnPlayerActivatedRoom with the level order
    /// and starts the death timer; later calls do nothing.
    /// </summary>
    public void PlayerEnteredRoom()
    {
        if (alive && floorTriggerHit == false) 
        {
            floorTriggerHit = true;

            //Event
            if (OnPlayerActivatedRoom != null) { OnPlayerActivatedRoom(order); }

            // Started by name so TweenOut can stop it.
            StartCoroutine("RoomDeathTimer");
        }
    }

    /// <summary>
    /// Raises the touch event on every call, then counts floorTriggersLeft down while alive.
    /// Example: with 2 required touches, the first leaves 1 and the second reaches 0 and raises
    /// OnPlayerActivatedDoor; further touches are ignored because the count stays at 0.
    /// </summary>
    public void PlayerTouchedDoorTrigger(Vector3 _position)
    {
        if (OnPlayerActivatedDoorTrigger != null) { OnPlayerActivatedDoorTrigger(_position); }

        if (alive && floorTriggersLeft > 0)
        {
            floorTriggersLeft--;

            if (floorTriggersLeft <= 0)
            {
                //Event
                if (OnPlayerActivatedDoor != null) { OnPlayerActivatedDoor(index); }
            }
        }
    }

	/// <summary>
	/// Gives the player time in the room, flashes the floor five times, then sends the room out.
	/// Floor-part types use their own wait duration from the game manager.
	/// </summary>
	IEnumerator RoomDeathTimer()
	{
		timerRunning = true;

        float time = (type == (int)RoomType.FloorCubes || type == (int)RoomType.FloorPattern || type == (int)RoomType.FloorCubesBackAndFront) ? Manager.instance.gameManager.GetRoomFloorPartWaitDuration() : Manager.instance.gameManager.GetRoomWaitDuration();
        yield return new WaitForSeconds( time );

        bool timeUp = false;
        // Five flash cycles of 0.5 s shown and 0.05 s hidden, about 2.75 s after the first wait.
        int counter = 5;
        
        while(timeUp == false) 
        {
            yield return new WaitForSeconds(0.5f);

            // Only renderers are toggled; colliders stay on, so the floor still holds the player
            // during the flashes.
            if ((type == (int)RoomType.FloorCubes || type == (int)RoomType.FloorPattern || type == (int)RoomType.FloorCubesBackAndFront) && arrayFloorParts.Length > 0) //Room 4,6,8 (floor parts)
            {
                for (int i = 0; i < arrayFloorParts.Length; i++)
                {
                    arrayFloorPartsMeshRenderers[i].enabled = false;
                }
                if(type == (int)RoomType.FloorPattern ) //All floor under
                {
                    FloorMeshRenderer.enabled = false;
                }
            }
            else
            { //Normal floor
                FloorMeshRenderer.enabled = false;
            }

            yield return new WaitForSeconds(0.05f);

            if ((type == (int)RoomType.FloorCubes || type == (int)RoomType.FloorPattern || type == (int)RoomType.FloorCubesBackAndFront) && arrayFloorParts.Length > 0) //Room 4,6,8 (floor parts)
            {
                for (int i = 0; i < arrayFloorParts.Length; i++)
                {
                    arrayFloorPartsMeshRenderers[i].enabled = true;
                }
                if(type == (int)RoomType.FloorPattern ) //All floor under
                {
                    FloorMeshRenderer.enabled = true;
                }
            }
            else
            { //Normal floor
                FloorMeshRenderer.enabled = true;
            }

            counter--;
            if (counter <= 0) { timeUp = true; }
        }

        // Skipped if the room was deactivated in the meantime.
        if (alive) { TweenOut (); }
		timerRunning = false;
	}
}
