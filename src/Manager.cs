using UnityEngine;

/// <summary>
/// Persistent hub that gives every subsystem one shared access point. All managers are components
/// on this same GameObject.
/// </summary>
public class Manager: MonoBehaviour
{
    //MANAGERS

    //PoolManager instance
    public PoolManager poolManager;
    //GameManager instance
    public GameManager gameManager;
    //DebugManager instance
    public DebugManager debugManager;
    //UIManager instance
    public UIManager uiManager;
    //InputManager instance
    public InputManager inputManager;
    //StorageManager instance
    public StorageManager storageManager;
    //AudioManager instance
    public AudioManager audioManager;
    //LeaderboardsManager instance
    public LeaderboardsManager leaderboardManager;
    //AchievementsManager instance
    public AchievementsManager achievementManager;
    //SocialMediaManager instance
    public SocialMediaManager socialmediaManager;
    //AnalyticsManager instance
    public AnalyticsManager analyticsManager;
    //AdManager instance
    public AdManager adManager;
    //InAppPurchaseManager instance
    public InAppPurchaseManager inAppPurchaseManager;
    //GeneralManager instance
    public GeneralManager generalManager;
    //LevelManager instance
    public LevelManager levelManager;
    //InventoryManager instance
    public InventoryManager inventoryManager;

    //The instance of the Managers script
    private static Manager _instance;

    /**
     * Singleton
     * @since 1.0
     * @return Manager
     */
    public static Manager instance
    {
        get
        {
            // Lazy path for code that runs before Awake, such as another script's Awake. A Manager
            // must already exist in the scene, or the next lines dereference null.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<Manager>();
                // Keeps the hub and every sibling manager component alive across scene loads.
                DontDestroyOnLoad(_instance.gameObject);
                //Managers
                _instance.setManagers();
            }

            // The first caller, whether this getter or Awake, fixes the instance. Later copies
            // never replace it.
            return _instance;
        }
    }

    /**
     * Called when the script instance is being loaded
     * @since 1.0
     */
    void Awake()
    {
        //The script instance is being loaded
        if (_instance == null) 
        {
            // Awake may run after the getter has already set _instance to this object, so the else
            // branch also checks identity.
            _instance = this;
            DontDestroyOnLoad(this);
            //Managers
            setManagers();
        }
        else if (this != _instance)
        {
            // A second hub, such as one from reloading the start scene, removes its whole
            // GameObject with all its managers, so only the first set survives.
            Destroy(gameObject);
        }
    }

    /**
     * Set managers
     * @since 1.0
     * @return void
     */
    private void setManagers()
    {
        //Managers
        poolManager = GetComponent<PoolManager>();
        // Each field stays null when that component is missing from this GameObject. The order has
        // no effect because GetComponent only looks them up.
        storageManager = GetComponent<StorageManager>();
        inventoryManager = GetComponent<InventoryManager>();
        gameManager = GetComponent<GameManager>();
        debugManager = GetComponent<DebugManager>();
        uiManager = GetComponent<UIManager>();
        inputManager = GetComponent<InputManager>();
        audioManager = GetComponent<AudioManager>();
        leaderboardManager = GetComponent<LeaderboardsManager>();
        achievementManager = GetComponent<AchievementsManager>();
        socialmediaManager = GetComponent<SocialMediaManager>();
        analyticsManager = GetComponent<AnalyticsManager>();
        adManager = GetComponent<AdManager>();
        inAppPurchaseManager = GetComponent<InAppPurchaseManager>();
        generalManager = GetComponent<GeneralManager>();
        levelManager = GetComponent<LevelManager>();
    }

}
