/*
 * Base class for UI screens. Show and Hide keep a showing flag in step with the GameObject's
 * active state, Toggle switches by that flag, and subclasses supply UpdateValues.
 */
using UnityEngine;

public abstract class ScreenController : MonoBehaviour 
{	
	public string Name()
	{
		// Returns the runtime subclass's name.
		return GetType().Name;
	}

	public virtual void Show()
	{
    	if (!this._isShowing) 
		{
      		this._isShowing = true;
    	}

    	this.gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		if (this._isShowing) 
		{
			this._isShowing = false;
		}
		
		this.gameObject.SetActive(false);
	}

	public void Toggle()
	{
		if(this._isShowing)
        {
        	this.Hide();
        }
        else
        {
        	this.Show();
        }
	}

	public bool IsShowing
    {
        get { return this._isShowing; }
    }

	public abstract void UpdateValues();

	private bool _isShowing = false;
}
