/*
 * Picks the Image's sprite by device. The two iPhone device names get the iPhone sprite, and every
 * other name, or no device at all, gets the iPad sprite. Refresh can be called again at any time
 * to reapply the choice.
 */
namespace Game.UI
{			
	using Game.Utils;
	using Game.Managers;
	using UnityEngine;	
	using UnityEngine.UI;	

	public class SpriteResolution : MonoBehaviour 
	{						
		// Portrait
		public Sprite _ipad;
		public Sprite _iphone;

		// References
		private Image 			_image;
		
		private ResolutionManager.Device device;
		
		void Start () 
		{
			Refresh();
		}
		
		public void Refresh()
		{
			// Initialize
			InitTexture();

			device = ResolutionManager.Instance.GetDevice();
			if(device != null)
			{
				switch(device.name)
				{	
					case "iPad2x":
						_image.sprite   	= _ipad;						
						break;
					case "iPad":
						_image.sprite   	= _ipad;						
						break;
					case "iPhone4":
						_image.sprite   	= _iphone;						
						break;
					case "iPhone5":
						_image.sprite   	= _iphone;						
						break;
					case "Nexus7":
						_image.sprite   	= _ipad;						
						break;
					default:
						_image.sprite   	= _ipad;
						break;
				}
			}
			else
			{
				_image.sprite   	= _ipad;
			}
		}				
		
		private bool init;
		private void InitTexture()
		{
			// The Image is looked up only on the first call, so Refresh also works when called
			// before Start.
			if(!init)
			{
				init = true;
				
				// References
				_image		        = transform.GetComponent<Image>();				
			}
		}
	}
}
