using UnityEngine;

/// <summary>
/// Thin typed wrapper over Easy Save 2. Missing keys load as default values and never throw.
/// </summary>
public class StorageManager: MonoBehaviour
{
	/**
	 * Called when the script instance is being loaded
     * @since 2.1
	 */
	void Awake()
	{
        ES2Settings eS2Settings = new ES2Settings();
        eS2Settings.optimizeMode = ES2Settings.OptimizeMode.Fast;
        eS2Settings.encrypt = true;
        eS2Settings.encryptionPassword = "YOUR_ENCRYPTION_PASSWORD";
    }

    /**
     * Check long variable
     * @since 2.1
     * @param string _variable
     * @return bool
     */
    public bool HasLong(string _variable)
    {
        // Checks only whether the key exists, not its stored type. All Has methods behave the
        // same.
        if(ES2.Exists(_variable))
        {
            return true;
        }

        return false;
    }
	
	/**
     * Load long variable
     * @since 2.1
	 * @param string _variable
	 * @return long
	 */
	public long LoadLong(string _variable)
	{
		if(ES2.Exists(_variable))
		{
			// Loading a key that was saved as a different type depends on Easy Save.
			return ES2.Load<long>(_variable);
		}
		
		// A missing key and a stored 0 cannot be told apart. Use HasLong when that difference
		// matters.
		return 0;
	}
	
	/**
     * Save long variable
     * @since 2.1
	 * @param string _variable
	 * @param long _value
	 * @return void
	 */
	public void SaveLong(string _variable, long _value)
	{
		// Saving to an existing key overwrites its value, whatever type was stored there before.
		ES2.Save<long>(_value, _variable);
	}

    /**
     * Check float variable
     * @since 2.1
     * @param string _variable
     * @return bool
     */
    public bool HasFloat(string _variable)
    {
        if(ES2.Exists(_variable))
        {
            return true;
        }

        return false;
    }
	
	/**
     * Load float variable
     * @since 2.1
	 * @param string _variable
	 * @return float
	 */
	public float LoadFloat(string _variable)
	{
		if(ES2.Exists(_variable))
		{
			return ES2.Load<float>(_variable);
		}
		
		return 0;
	}
	
	/**
     * Save float variable
     * @since 2.1
	 * @param string _variable
	 * @param float _value
	 * @return void
	 */
	public void SaveFloat(string _variable, float _value)
	{
		ES2.Save<float>(_value, _variable);
	}

    /**
     * Check int variable
     * @since 2.1
     * @param string _variable
     * @return bool
     */
    public bool HasInt(string _variable)
    {
        if(ES2.Exists(_variable))
        {
            return true;
        }

        return false;
    }

	/**
     * Load int variable
     * @since 2.1
	 * @param string _variable
	 * @return int
	 */
	public int LoadInt(string _variable)
	{
		if(ES2.Exists(_variable))
		{
			return ES2.Load<int>(_variable);
		}
		
		return 0;
	}
	
	/**
     * Save int variable
     * @since 2.1
	 * @param string _variable
	 * @param int _value
	 * @return void
	 */
	public void SaveInt(string _variable, int _value)
	{
		ES2.Save<int>(_value, _variable);
	}

    /**
     * Check bool variable
     * @since 2.1
     * @param string _variable
     * @return bool
     */
    public bool HasBool(string _variable)
    {
        if(ES2.Exists(_variable))
        {
            return true;
        }

        return false;
    }

    /**
     * Load bool variable
     * @since 2.1
     * @param string _variable
     * @return bool
     */
    public bool LoadBool(string _variable)
	{
		if(ES2.Exists(_variable))
		{
			return ES2.Load<bool>(_variable);
		}
		
		// A missing key reads as false, the same as a stored false.
		return false;
	}
	
	/**
     * Save bool variable
     * @since 2.1
	 * @param string _variable
	 * @param bool _value
	 * @return void
	 */
	public void SaveBool(string _variable, bool _value)
	{
		ES2.Save<bool>(_value, _variable);
	}

    /**
     * Check Vector3 variable
     * @since 2.1
     * @param string _variable
     * @return bool
     */
    public bool HasVector3(string _variable)
    {
        if(ES2.Exists(_variable))
        {
            return true;
        }

        return false;
    }

	/**
     * Load Vector3 variable
     * @since 2.1
	 * @param string _variable
	 * @return Vector3
	 */
	public Vector3 LoadVector3(string _variable)
	{
		if(ES2.Exists(_variable))
		{
			return ES2.Load<Vector3>(_variable);
		}
		
		// A missing key reads as Vector3.zero, the same as a stored zero vector.
		return Vector3.zero;
	}

	/**
     * Save Vector3 variable
     * @since 2.1
	 * @param string _variable
	 * @param Vector3 _value
	 * @return void
	 */
	public void SaveVector3(string _variable, Vector3 _value)
    {
        ES2.Save<Vector3>(_value, _variable);
    }
}
