using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns one fixed-type pool per prefab, plus one pool per active inventory item, built in the saved
/// inventory order.
/// </summary>
public class PoolManager: MonoBehaviour
{
    /*
     * Object pools
     */
    
    private IPool<GameObject> poolRoom1;
    private IPool<GameObject> poolRoom2;
    private IPool<GameObject> poolRoom3;
    private IPool<GameObject> poolRoom4;
    private IPool<GameObject> poolRoom5;
    private IPool<GameObject> poolRoom6;
    private IPool<GameObject> poolRoom7;
    private IPool<GameObject> poolRoom8;
    private IPool<GameObject> poolCube1;
    private IPool<GameObject> poolCube2;
    private IPool<GameObject> poolCubeAndWall1;
    private IPool<GameObject> poolBackgroundItem1;
    private IPool<GameObject> poolDoorTriggers;
    private IPool<GameObject> poolFxDoorTriggers;
    private IPool<GameObject> poolGoalTriggers;
    private IPool<GameObject> poolEnemyBall1;
    private IPool<GameObject> poolInventoryItemNoAds;

    //objects pools
    private IPool<GameObject>[] poolArrayInventoryItems;
    //dictionary to relate inventory items id with the array index of their pool container
    private Dictionary<int, int> dictionaryInventoryItemPoolKeys;

    /*
     * Prefabs objects
     */

    //Room prefabs
    [Header("Rooms")]
    public GameObject prefabRoom1;
    public GameObject prefabRoom2;
    public GameObject prefabRoom3;
    public GameObject prefabRoom4;
    public GameObject prefabRoom5;
    public GameObject prefabRoom6;
    public GameObject prefabRoom7;
    public GameObject prefabRoom8;

    //Other prefabs
    [Header("Other")]
    public GameObject prefabCube1;
    public GameObject prefabCube2;
    public GameObject prefabCubeAndWall1;
    public GameObject prefabBackgroundItem1;
    public GameObject prefabDoorTrigger;
    public GameObject prefabFxDoorTrigger;
    public GameObject prefabGoalTrigger;
    public GameObject prefabEnemyBall1;

    //Inventory items
    [Header("Inventory items")]
    public GameObject[] prefabInventoryItems;

    /*
     * Object pool sizes
     */
    private int roomPoolSize = 2;
    private int cubePoolSize = 5;
    private int cube2PoolSize = 20;
    private int cubeAndWallPoolSize = 2;
    /// <summary>
    /// These numbers are the sizes handed to each pool at creation. Background items need far more
    /// instances than any other type.
    /// </summary>
    private int backgroundItemPoolSize = 82;
    private int doorTriggerPoolSize = 3;
    private int fxDoorTriggerPoolSize = 3;
    private int enemyBallPoolSize = 2;
    private int goalTriggerPoolSize = 1;
    //inventory items pool sizes
    private int inventoryItemPoolSize = 1;

    /**
     * Called when the script is being loaded
     * @since 1.0
     */
    void Awake()
    {
        //Room Pools
        poolRoom1 = new GameObjectPool(prefabRoom1, roomPoolSize);
        // Every pool is built in Awake, so get and return calls must not come before this
        // component's Awake.
        poolRoom2 = new GameObjectPool(prefabRoom2, roomPoolSize);
        poolRoom3 = new GameObjectPool(prefabRoom3, roomPoolSize);
        poolRoom4 = new GameObjectPool(prefabRoom4, roomPoolSize);
        poolRoom5 = new GameObjectPool(prefabRoom5, roomPoolSize);
        poolRoom6 = new GameObjectPool(prefabRoom6, roomPoolSize);
        poolRoom7 = new GameObjectPool(prefabRoom7, roomPoolSize);
        poolRoom8 = new GameObjectPool(prefabRoom8, roomPoolSize);
        //Other Pools
        poolCube1 = new GameObjectPool(prefabCube1, cubePoolSize);
        poolCube2 = new GameObjectPool(prefabCube2, cube2PoolSize);
        poolCubeAndWall1 = new GameObjectPool(prefabCubeAndWall1, cubeAndWallPoolSize);
        poolBackgroundItem1 = new GameObjectPool(prefabBackgroundItem1, backgroundItemPoolSize);
        poolDoorTriggers = new GameObjectPool(prefabDoorTrigger, doorTriggerPoolSize);
        poolFxDoorTriggers = new GameObjectPool(prefabFxDoorTrigger, fxDoorTriggerPoolSize);
        poolGoalTriggers = new GameObjectPool(prefabGoalTrigger, goalTriggerPoolSize);
        poolEnemyBall1 = new GameObjectPool(prefabEnemyBall1, enemyBallPoolSize);

        /*
         * Inventory item pools
         */

        //we create inventory pools depending on saved inventory order
        int itemsCount = Manager.instance.inventoryManager.GetItemsCount();
        //id array, but only for active items
        int[] inventoryItemOrder = Manager.instance.inventoryManager.GetInventoryItemOrder();

        //if there are active items we must create pools for them
        if (itemsCount > 0)
        {
            //get all prefab scripts for faster id access
            InventoryItemScript[] inventoryItemsScripts = new InventoryItemScript[prefabInventoryItems.Length];
            // Every prefab is searched for a matching id, however many items are active.
            for(int prefabsLoop = 0; prefabsLoop < prefabInventoryItems.Length; prefabsLoop++)
            {
                inventoryItemsScripts[prefabsLoop] = prefabInventoryItems[prefabsLoop].GetComponent<InventoryItemScript>();
            }
            //create pool objects
            poolArrayInventoryItems = new IPool<GameObject>[itemsCount];
            // Maps an item id to its slot in poolArrayInventoryItems. For example, order [7, 3]
            // gives pools at index 0 and 1, and the dictionary {7: 0, 3: 1}.
            dictionaryInventoryItemPoolKeys = new Dictionary<int, int>(itemsCount);
            //find correct prefabs
            for(int activeItemsLoop = 0; activeItemsLoop < itemsCount; activeItemsLoop++)
            {
                //id of current active item
                int itemId = inventoryItemOrder[activeItemsLoop];

                //we loop all prefabs to get the prefab
                for (int prefabsLoop = 0; prefabsLoop < prefabInventoryItems.Length; prefabsLoop++)
                {
                    //if is what we search
                    if (inventoryItemsScripts[prefabsLoop].id == itemId)
                    {
                        // If no prefab matches an id, that slot stays null and the id never enters
                        // the dictionary, so lookups for it fail quietly. A repeated id in the
                        // order throws on the dictionary Add below.
                        poolArrayInventoryItems[activeItemsLoop] = new GameObjectPool(prefabInventoryItems[prefabsLoop], inventoryItemPoolSize);
                        //add to dictionary
                        dictionaryInventoryItemPoolKeys.Add(itemId, activeItemsLoop);
                        // Stops at the first prefab with this id, so any later prefab sharing that
                        // id is ignored.
                        break;
                    }
                }
            }
        }
    }

    /**
     * Return inventory item to pool
     * @since 1.0
     * @param int _itemId
     * @param GameObject _object
     * @return void
     */
    public void returnInventoryItem(int _itemId, GameObject _object)
    {
        // Does nothing for a negative or unknown id, or when there were no active items and the
        // dictionary was never created.
        if(_itemId >= 0 && dictionaryInventoryItemPoolKeys != null && dictionaryInventoryItemPoolKeys.ContainsKey(_itemId))
        {
            poolArrayInventoryItems[dictionaryInventoryItemPoolKeys[_itemId]].Return(_object);
        }
    }

    /**
     * Get inventory item from pool
     * @since 1.0
     * @param int _itemId
     * @return GameObject
     */
    public GameObject getInventoryItem(int _itemId)
    {
        // Guards the same cases as returnInventoryItem.
        if(_itemId >= 0 && dictionaryInventoryItemPoolKeys != null && dictionaryInventoryItemPoolKeys.ContainsKey(_itemId))
        {
            return poolArrayInventoryItems[dictionaryInventoryItemPoolKeys[_itemId]].Get();
        }

        // Callers must handle null for an inventory item with no pool.
        return null;
    }

    /**
     * Return object to pool
     * @since 1.0
     * @param int _type
     * @param GameObject _object
     * @return void
     */
    public void returnObject(int _type, GameObject _object)
    {
        // Numeric type codes map to pools: 1–8 for rooms, 51 for door trigger, 101–103 for cubes,
        // 1001 for background item, 10001 for enemy ball. Any other code, including goal and fx
        // triggers, is ignored and the object is not pooled.
        switch(_type)
        {
            //rooms
            case 1:
                returnRoom1(_object);
            break;
            case 2:
                returnRoom2(_object);
            break;
            case 3:
                returnRoom3(_object);
            break;
            case 4:
                returnRoom4(_object);
            break;
            case 5:
                returnRoom5(_object);
            break;
            case 6:
                returnRoom6(_object);
            break;
            case 7:
                returnRoom7(_object);
            break;
            case 8:
                returnRoom8(_object);
            break;
            //others
            case 51:
                returnDoorTrigger(_object);
            break;
            case 101:
                returnCube1(_object);
            break;
            case 102:
                returnCube2(_object);
            break;
            case 103:
                returnCubeAndWall1(_object);
            break;
            case 1001:
                returnBackgroundItem1(_object);
            break;
            case 10001:
                returnEnemyBall1(_object);
            break;
        }
    }

    /**
     * Get room
     * @since 1.0
     * @param int _room
     * @return GameObject
     */
    public GameObject getRoom(int _room)
    {
        GameObject _return = null;

        // Valid room numbers are 1 to 8. Any other value returns null.
        switch(_room)
        {
            case 1:
                _return = getRoom1();
            break;
            case 2:
                _return = getRoom2();
            break;
            case 3:
                _return = getRoom3();
            break;
            case 4:
                _return = getRoom4();
            break;
            case 5:
                _return = getRoom5();
            break;
            case 6:
                _return = getRoom6();
            break;
            case 7:
                _return = getRoom7();
            break;
		case 8:
			_return = getRoom8();
			break;
        }

        return _return;
    }

    /**
     * Get Room1 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getRoom1()
    {
        return poolRoom1.Get();
    }

    /**
     * Return Room1 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnRoom1(GameObject _gameObject)
    {
        poolRoom1.Return(_gameObject);
    }

    /**
     * Get Room2 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getRoom2()
    {
        return poolRoom2.Get();
    }

    /**
     * Return Room2 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnRoom2(GameObject _gameObject)
    {
        poolRoom2.Return(_gameObject);
    }

    /**
     * Get Room3 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getRoom3()
    {
        return poolRoom3.Get();
    }

    /**
     * Return Room3 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnRoom3(GameObject _gameObject)
    {
        poolRoom3.Return(_gameObject);
    }

    /**
     * Get Room4 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getRoom4()
    {
        return poolRoom4.Get();
    }

    /**
     * Return Room4 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnRoom4(GameObject _gameObject)
    {
        poolRoom4.Return(_gameObject);
    }

    /**
     * Get Room5 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getRoom5()
    {
        return poolRoom5.Get();
    }

    /**
     * Return Room5 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnRoom5(GameObject _gameObject)
    {
        poolRoom5.Return(_gameObject);
    }

    /**
     * Get Room6 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getRoom6()
    {
        return poolRoom6.Get();
    }

    /**
     * Return Room6 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnRoom6(GameObject _gameObject)
    {
        poolRoom6.Return(_gameObject);
    }

    /**
     * Get Room7 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getRoom7()
    {
        return poolRoom7.Get();
    }

    /**
     * Return Room7 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnRoom7(GameObject _gameObject)
    {
        poolRoom7.Return(_gameObject);
    }

	/**
     * Get Room8 from pool
     * @since 1.0
     * @return GameObject
     */
	public GameObject getRoom8()
	{
		return poolRoom8.Get();
	}
	
	/**
     * Return Room8 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
	public void returnRoom8(GameObject _gameObject)
	{
		poolRoom8.Return(_gameObject);
	}

    /**
     * Get Cube1 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getCube1()
    {
        return poolCube1.Get();
    }

    /**
     * Return Cube1 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnCube1(GameObject _gameObject)
    {
        poolCube1.Return(_gameObject);
    }

    /**
     * Get Cube2 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getCube2()
    {
        return poolCube2.Get();
    }

    /**
     * Return Cube2 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnCube2(GameObject _gameObject)
    {
        poolCube2.Return(_gameObject);
    }

    /**
     * Get CubeAndWall1 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getCubeAndWall1()
    {
        return poolCubeAndWall1.Get();
    }

    /**
     * Return CubeAndWall1 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnCubeAndWall1(GameObject _gameObject)
    {
        poolCubeAndWall1.Return(_gameObject);
    }

    /**
     * Get BackgroundItem1 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getBackgroundItem1()
    {
        return poolBackgroundItem1.Get();
    }

    /**
     * Return BackgroundItem1 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnBackgroundItem1(GameObject _gameObject)
    {
        poolBackgroundItem1.Return(_gameObject);
    }

    /**
     * Get DoorTrigger from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getDoorTrigger()
    {
        return poolDoorTriggers.Get();
    }

    /**
     * Return DoorTrigger to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnDoorTrigger(GameObject _gameObject)
    {
        poolDoorTriggers.Return(_gameObject);
    }

    /**
     * Get GoalTrigger from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getGoalTrigger()
    {
        return poolGoalTriggers.Get();
    }

    /**
     * Return GoalTrigger to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnGoalTrigger(GameObject _gameObject)
    {
        poolGoalTriggers.Return(_gameObject);
    }

    /**
     * Get FxRoomTrigger1 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getFxRoomTrigger1()
    {
        return poolFxDoorTriggers.Get();
    }

    /**
     * Return FxRoomTrigger1 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnFxRoomTrigger1(GameObject _gameObject)
    {
        poolFxDoorTriggers.Return(_gameObject);
    }

    /**
     * Get EnemyBall1 from pool
     * @since 1.0
     * @return GameObject
     */
    public GameObject getEnemyBall1()
    {
        return poolEnemyBall1.Get();
    }

    /**
     * Return EnemyBall1 to pool
     * @since 1.0
     * @param GameObject _gameObject
     * @return void
     */
    public void returnEnemyBall1(GameObject _gameObject)
    {
        poolEnemyBall1.Return(_gameObject);
    }
	
}
