/*
 * Drives one level-select button: it scales up and recolors when focused, shows zero to three star
 * sprites and keeps a locked flag. Focus comes from two UIManager events, subscribed while
 * enabled. A level event is checked against level and a game-mode event against gameMode, and any
 * event that doesn't match unfocuses the button. InitLevelButton sets the number label, stars and
 * lock together.
 */
using UnityEngine;

public class LevelButtonScript : MonoBehaviour 
{
	private UIButton uiButton;
	private UISprite uiSpriteButton;

	public int gameMode;
	public int level = 1;
	private bool locked = true;
	private int stars;

	public GameObject goText;
	public UILabel labelText;
	public GameObject spriteStarLeft;
	public GameObject spriteStarCenter;
	public GameObject spriteStarRight;

	public Color colorNormal;
	public Color colorFocused;

	void Awake()
	{
		// SetButtonFocused uses this reference, so the object needs a UISprite.
		uiSpriteButton = GetComponent<UISprite>();
	}

	void OnEnable()
	{
        UIManager.OnLevelButtonFocused += OnLevelButtonFocused;
		UIManager.OnGamemodeButtonFocused += OnGamemodeButtonFocused;
	}

	void OnDisable()
	{
        UIManager.OnLevelButtonFocused -= OnLevelButtonFocused;
		UIManager.OnGamemodeButtonFocused -= OnGamemodeButtonFocused;
	}

	void OnGamemodeButtonFocused(int _gamemode)
	{
		if(_gamemode == gameMode)
		{
			SetButtonFocused(true);
		}
		else
		{
			SetButtonFocused(false);
		}
	}

	void OnLevelButtonFocused(int _level)
	{
		if (_level == level)
		{
			SetButtonFocused(true);
		}
		else
		{
			SetButtonFocused(false);
		}
	}

	/// <summary>
	/// Focus scales only x and y, to 1.175; z stays 1.
	/// </summary>
	private void SetButtonFocused(bool _isFocused)
	{
		if(_isFocused)
		{
			transform.localScale = new Vector3(1.175f,1.175f,1.0f);
			uiSpriteButton.color = colorFocused;
		}
		else
		{
			transform.localScale = Vector3.one;
			uiSpriteButton.color = colorNormal;
		}
	}

	public bool GetLocked()
	{
		return locked;
	}

	public void InitLevelButton(int _level, bool _locked, int _stars)
	{
		level = _level;
		labelText.text = _level.ToString();

		SetStarsIcons(_stars);
		SetLevelButtonLock(_locked);
	}

	/// <summary>
	/// Values outside 0–3 are stored but leave the sprites as they were. Stars sit 20 units below
	/// the label.
	/// </summary>
	public void SetStarsIcons(int _stars)
	{
		stars = _stars;

		int yOffSet = -20;
		int starOffset = 10;

		if(stars == 0)
		{
			NGUITools.SetActive(spriteStarLeft, false);
			NGUITools.SetActive(spriteStarRight, false);
			NGUITools.SetActive(spriteStarCenter, false);
		}
		else if(stars == 1)
		{
			// One star shows only the center sprite; the side positions are still set to ±20.
			spriteStarLeft.transform.localPosition = new Vector3(-(starOffset*2), yOffSet, 0);
			spriteStarCenter.transform.localPosition = new Vector3(0, yOffSet, 0);
			spriteStarRight.transform.localPosition = new Vector3(starOffset*2, yOffSet, 0);
			
			NGUITools.SetActive(spriteStarLeft, false);
			NGUITools.SetActive(spriteStarRight, false);
			NGUITools.SetActive(spriteStarCenter, true);
		}
		else if(stars == 2)
		{
			// Two stars show left and right at ±10 with the center hidden, so the pair is centered
			// on x = 0.
			spriteStarLeft.transform.localPosition = new Vector3(-starOffset, yOffSet, 0);
			spriteStarCenter.transform.localPosition = new Vector3(0, yOffSet, 0);
			spriteStarRight.transform.localPosition = new Vector3(starOffset, yOffSet, 0);
			
			NGUITools.SetActive(spriteStarLeft, true);
			NGUITools.SetActive(spriteStarCenter, false);
			NGUITools.SetActive(spriteStarRight, true);
		}
		else if(stars == 3)
		{
			// Three stars spread out at −20, 0 and 20.
			spriteStarLeft.transform.localPosition = new Vector3(-(starOffset*2), yOffSet, 0);
			spriteStarCenter.transform.localPosition = new Vector3(0, yOffSet, 0);
			spriteStarRight.transform.localPosition = new Vector3(starOffset*2, yOffSet, 0);
			
			NGUITools.SetActive(spriteStarLeft, true);
			NGUITools.SetActive(spriteStarCenter, true);
			NGUITools.SetActive(spriteStarRight, true);
		}
	}

	public void SetLevelButtonLock(bool _locked)
	{
		locked = _locked;
	}
}
